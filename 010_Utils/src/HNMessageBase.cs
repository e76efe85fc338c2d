/*
 * Drives one pooled on-screen notification. A caller configures its text and lifetime, shows it,
 * and then ticks it each frame through ControllerUpdate. Each tick slides it toward a target
 * position, plays the hide clip when the remaining time drops to the clip's length, and
 * deactivates it when the time runs out. The alive flag is the shared state: it gates ticking and,
 * through IsFree, tells the owner the object can be reused.
 */
using UnityEngine;

public class HNMessageBase : MonoBehaviour
{
    [SerializeField]
    private TextUtils.TextLocalization textLoc;

    private RectTransform myRectTransform;
    private Vector3 targetPosition;
    private Animation myAnimation;
    private float timer;
    private float preCloseTime;
    private float scrollSpeed;
    private bool alive = false;

    void Awake()
    {
        myRectTransform = gameObject.GetComponent<RectTransform>();
        myAnimation = gameObject.GetComponent<Animation>();
        // Caching the hide clip's length lets ControllerUpdate start that clip early enough to
        // finish as the timer reaches zero. The Animation component must carry a clip with this
        // name.
        preCloseTime = myAnimation["SimpleMessageHide"].length;
    }

    public virtual void Configure(string messageText, float time, float _scrollSpeed)
    {
        timer = time;
        scrollSpeed = _scrollSpeed;
        textLoc.TextID = messageText;
    }

    public void ControllerUpdate(float timePassed)
    {
        if (!alive)
            return;

        timer -= timePassed;
        CorrectPosition(timePassed);

        // The crossing test fires on one frame only, the one where the timer passes preCloseTime.
        // For example, a lifetime of 3 with a 0.5 s clip starts the hide at about 2.5 s elapsed. A
        // lifetime at or below the clip length never crosses the threshold, so no hide clip plays.
        if (timer <= preCloseTime && timer + timePassed > preCloseTime)
        {
            myAnimation.PlayQueued("SimpleMessageHide", QueueMode.PlayNow);
        }

        if (timer <= 0)
        {
            Hide();
        }
    }

    private void CorrectPosition(float timePassed)
    {
        Vector3 step = targetPosition - myRectTransform.localPosition;
        float distance = step.magnitude;
        if (distance == 0)
            return;

        // Moves at scrollSpeed units per second and snaps onto the target instead of overshooting.
        // With distance 5, speed 100 and dt 0.02, it moves 2, then 2, then snaps for the last 1.
        step.Normalize();
        step = step * scrollSpeed * timePassed;
        if (step.magnitude >= distance)
        {
            myRectTransform.localPosition = targetPosition;
        }
        else
        {
            myRectTransform.localPosition = myRectTransform.localPosition + step;
        }
    }

    public virtual bool IsFree()
    {
        return !alive;
    }

    public virtual float GetHeight()
    {
        float result = 0;
        // Returns 0 until Awake has cached the transform.
        if (myRectTransform != null)
        {
            result = myRectTransform.rect.height;
        }
        return result;
    }

    private void Hide()
    {
        alive = false;
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        alive = true;
        gameObject.SetActive(true);
        myAnimation.PlayQueued("SimpleMessageShow", QueueMode.PlayNow);
    }

    public virtual void SetTargetPosition(Vector3 _position)
    {
        targetPosition = _position;
    }

    public virtual void SetPosition(Vector3 _position)
    {
        // Setting both places the message at once, with no slide.
        myRectTransform.localPosition = _position;
        targetPosition = _position;
    }

    public virtual Vector3 GetCurrentPosition()
    {
        return myRectTransform.localPosition;
    }
}
