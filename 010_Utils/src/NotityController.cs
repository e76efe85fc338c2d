/*
 * Shows stacked, timed notifications from a pool of message objects. Awake stores a static
 * instance, which lets ShowMessageSafe reach it from anywhere. ShowMessage takes a free pooled
 * message of the requested type, creating one from the prefab if none is free, configures it with
 * the shared show time and scroll speed, then places and activates it. Each Update ticks every
 * active message, drops the finished ones, and recomputes target positions so the rest slide into
 * place.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotityController : MonoBehaviour
{
    private enum NCAddMethod
    {
        onTop,
        onBottom
    }
    public enum MessageType
    {
        simple
    }
    [SerializeField]
    private GameObject messagePrefab;

    [SerializeField]
    private NCAddMethod Method;

    [SerializeField]
    private float showTime;
    [SerializeField]
    private float spacing;
    [SerializeField]
    private float scrollSpeed;

    private List<HNMessageBase> activeMessages;
    /// <summary>
    /// There is one reuse list per MessageType. Objects stay in their list after hiding and are
    /// handed out again once IsFree returns true.
    /// </summary>
    private Dictionary<MessageType, List<HNMessageBase>> messagesReserve;

    static private NotityController self;

    void Awake()
    {
        messagesReserve = new Dictionary<MessageType, List<HNMessageBase>>();
        // Every enum value gets an entry, so GetFreeMessageObject can index the dictionary for any
        // type.
        foreach (MessageType mType in System.Enum.GetValues(typeof(MessageType)))
        {
            var list = new List<HNMessageBase>();

            messagesReserve.Add(mType, list);
        }

        activeMessages = new List<HNMessageBase>();

        // The most recently woken instance serves the static calls.
        self = this;
    }

    void OnDestroy()
    {
        self = null;
    }

    public static NotityController GetSelf()
    {
        return self;
    }

    void Start()
    {

    }

    private HNMessageBase GetFreeMessageObject(MessageType mType)
    {
        HNMessageBase result = null;
        List<HNMessageBase> list = messagesReserve[mType];

        // Returns the first free message. The prefab is instantiated only when all messages are
        // busy, so the pool grows to the largest number shown at once.
        foreach (HNMessageBase message in list)
        {
            if (message.IsFree())
            {
                result = message;
                break;
            }
        }

        if (result == null)
        {
            GameObject messageObject = UIUtils.CreateUIElementFromPrefab(messagePrefab, this.gameObject, string.Empty);
            if (messageObject != null)
            {
                result = messageObject.GetComponent<HNMessageBase>();
                if (result != null)
                {
                    // Only objects that carry HNMessageBase join the pool.
                    list.Add(result);
                }
            }
        }

        return result;
    }

    public static void ShowMessageSafe(string MessageText, MessageType messageType = MessageType.simple)
    {
        // With no instance, the message is silently dropped.
        if (self != null)
            self.ShowMessage(MessageText, messageType);
    }

    public void ShowMessage(string MessageText, MessageType messageType = MessageType.simple)
    {
        HNMessageBase message = GetFreeMessageObject(messageType);

        message.Configure(MessageText, showTime, scrollSpeed);

        AddMessage(message);

    }

    private void AddMessage(HNMessageBase message)
    {
        Vector3 position = Vector3.zero;

        switch (Method)
        {
            case NCAddMethod.onBottom:
                // In onBottom mode the new message starts just below the last active one. For
                // example, a last message at y −60 with height 50 and spacing 10 gives y −120.
                if (activeMessages.Count > 0)
                {
                    position = activeMessages[activeMessages.Count - 1].GetCurrentPosition();
                    position.y -= activeMessages[activeMessages.Count - 1].GetHeight();
                    position.y -= spacing;
                }

                message.SetPosition(position);
                break;
            case NCAddMethod.onTop:

                // In onTop mode the message starts at the origin, and the next recalculation moves
                // older messages down from there.
                message.SetPosition(position);

                break;
        }

        message.Show();

        activeMessages.Add(message);
    }

    private void RecalculateTargetPositions()
    {

        switch (Method)
        {
            case NCAddMethod.onBottom:
                Vector3 position = Vector3.zero;
                // onBottom keeps the oldest message at y 0 and stacks newer ones below it; onTop
                // walks backward so the newest sits at 0. Each slot is the previous one minus that
                // message's height and the spacing. Heights 50 and 40 with spacing 10 give slots 0
                // and −60.
                for (int i = 0; i < activeMessages.Count; i++)
                {
                    activeMessages[i].SetTargetPosition(position);
                    position.y -= activeMessages[i].GetHeight();
                    position.y -= spacing;
                }

                break;
            case NCAddMethod.onTop:
                Vector3 position2 = Vector3.zero;
                for (int i = activeMessages.Count - 1; i >= 0; i--)
                {
                    activeMessages[i].SetTargetPosition(position2);
                    position2.y -= activeMessages[i].GetHeight();
                    position2.y -= spacing;
                }
                break;
        }
    }

    void Update()
    {

        foreach (HNMessageBase message in activeMessages)
        {
            message.ControllerUpdate(Time.deltaTime);
        }

        // The index moves forward only when nothing is removed, so no element is skipped. Removal
        // is kept out of the foreach above, which would break its enumerator.
        for(int i=0;i< activeMessages.Count; )
        {
            if (activeMessages[i].IsFree())
            {
                activeMessages.RemoveAt(i);
            }else
            {
                i++;
            }
        }

        // Targets are recomputed every frame, and the next ControllerUpdate slides each message
        // toward its new target.
        RecalculateTargetPositions();
    }
}
