using UnityEngine;
using System.Collections.Generic;

public class AudioEventsController : MonoBehaviour
{
    /// <summary>
    /// Cached transform, used for the sound position.
    /// </summary>
    Transform t;
    bool inited = false;


    public Dictionary<AudioEvent, string> events;

    public List<AudioEvent> keys = new List<AudioEvent>();
    public List<string> values = new List<string>();

    void Start()  //защита от ситуации, когда контроллер перестанет работать из-за того, что перестанет вызываться TriggerEvents
    {
        if (!inited)
        {
            Init();
        }
    }

    void Init()
    {
        t = transform;
        events = new Dictionary<AudioEvent, string>();

        // Keys and values are parallel lists; a duplicate key makes Add throw, and values shorter
        // than keys goes out of range.
        for (int i = 0; i != keys.Count; i++)
            events.Add(keys[i], values[i]);

        inited = true;
    }

    public void TriggerEvent(AudioEvent id)
    {
        if (!inited)
        {
            Init();
        }
        // Sounds are checked at trigger time, so turning them off stops only new sounds.
        if (!ApplicationSettings.EnableSounds)
        {
            return;
        }
        if (events.ContainsKey(id))
        {
            AudioController.Play(events[id], t.position, null);
        }
    }

    /// <summary>
    /// Если событие с заданным id происходит прямо в данный момент, вернет true,
    /// в противном случае false.
    /// </summary>
    public bool isEventActive(AudioEvent id)
    {
        // Unlike TriggerEvent, this does not initialise, so it needs Start or a trigger to have
        // run first.
        if (events.ContainsKey(id))
        {
            return AudioController.IsPlaying(events[id]);
        }
        else
            return false;
    }

    /// <summary>
    /// Останавливает проигрывание всех звуков, относящихся к этому контроллеру
    /// </summary>
    public void StopAll()
    {
        StopAll(0f);
    }

    public void StopAll(float fadeout)
    {
        // Stops every listed sound, including ones whose key was never triggered.
        foreach (var val in values)
            AudioController.Stop(val, fadeout);
    }

    /// <summary>
    /// Останавливает проигрывание звука, соответствующего событию id
    /// </summary>
	public void StopEvent(AudioEvent id)
    {
        StopEvent(id, 0f);
    }

    /// <summary>
    /// Останавливает проигрывание звука, соответствующего событию id
    /// с постепенным снижением громкости, заданной fadeout 
    /// </summary>
    public void StopEvent(AudioEvent id, float fadeout)
    {
        if (events.ContainsKey(id) && AudioController.IsPlaying(events[id]))
            AudioController.Stop(events[id], fadeout);
    }
}
