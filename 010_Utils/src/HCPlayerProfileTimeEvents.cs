using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// Represents events handled with its periods. Every event has it's own interval. When a looped event occurs, attached observer raises corresponding event
/// Update checks, if the time passed since last event's startTime is greater, than event's interval
/// </summary>
public class HCPlayerProfileTimeEvents : HCPlayerProfileBase
{
    // Internal representation of time event's properties
    private class PlayerTimeEvent
    {
        public string EventId;      // Id of the event
        public bool default_check;  // set StartTime to return time of event if is linked to it's startTime
        public TimeSpan Interval;   // Event's period
        public DateTime StartTime;  // Last time event has happened
        public bool loop;           // Does event repeat
        public Observer<string> observer; // This observer raises each time looped event occurs
        public int reachCount;      // How many times loop event was reached
        public bool checkedStatus;  // checked status of loaded events
        public PlayerTimeEvent()
        {
            Interval = new TimeSpan();
            StartTime = new DateTime();
            checkedStatus = false;
            loop = false;
            observer = new Observer<string>();
            reachCount = 0;
            default_check = false;
        }
    }

    //Internal representation of events itself - Id and PlayerTimeEvent object
    private Dictionary<string, PlayerTimeEvent> playerTimeEvents;

    /// <summary>
    /// playerTimeEvents stays null if the config cannot be opened, and every other member then
    /// throws on use.
    /// </summary>
    public HCPlayerProfileTimeEvents (HCPlayerProfile pp)
    {
        HCXMLParser eventsDocument = HCXMLParser.CreateDocument ("/Configs/events.xml");

        if (eventsDocument != null) {
            playerTimeEvents = new Dictionary<string, PlayerTimeEvent> ();
            eventsDocument.EnumirateNodes ("TimeEvents", TimeEventReader, null, playerTimeEvents);
        }
    }

    /// <summary>
    /// Adds an ad timer only when no event has its id yet, so events from the config win over
    /// timers with the same id.
    /// </summary>
    public void FillAdsTimers()
    {
        foreach (AdTimer timer in SingletonMonoBehaviour<AdShowingTimersController>.Instance.Timers) {
            if (!playerTimeEvents.ContainsKey(timer.timerId)) {
                PlayerTimeEvent playerTimeEvent = new PlayerTimeEvent ();
                playerTimeEvent.EventId = timer.timerId;
                playerTimeEvent.Interval = timer.time;
                playerTimeEvent.loop = timer.loop;
                playerTimeEvent.default_check = false;
                playerTimeEvents.Add (timer.timerId, playerTimeEvent);
            }
        }
    }

    private void TimeEventReader (HCXMLParser sender, object xml_node, object user_data)
    {
        string eventId = string.Empty;
        string eventInterval = string.Empty;
        Dictionary<string, PlayerTimeEvent> timmeEvents = user_data as Dictionary<string, PlayerTimeEvent>;

        if (sender.GetValue (xml_node, "id", ref eventId) &&
            sender.GetValue (xml_node, "interval", ref eventInterval) &&
            timmeEvents != null) {
            PlayerTimeEvent timeEvent = new PlayerTimeEvent ();
            // An event whose interval fails TimeSpan.TryParse is skipped; a missing or bad loop or
            // default_check reads as false.
            if (TimeSpan.TryParse (eventInterval, out timeEvent.Interval)) {
                string loop = string.Empty;
                sender.GetValue(xml_node, "loop", ref loop);

                string default_check = string.Empty;
                sender.GetValue(xml_node, "default_check", ref default_check);

                timeEvent.EventId = eventId;
                bool.TryParse (loop, out timeEvent.loop);
                bool.TryParse(default_check, out timeEvent.default_check);

                // A repeated id in the config throws here.
                timmeEvents.Add (eventId, timeEvent);
            }
        }
    }

    public override void LoadNet (XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        // Reset forces "daily_booster" to reached before the saved times are read, so a saved
        // start for it overrides that.
        Reset ();

        //Mark unchecked
        foreach (KeyValuePair<string, PlayerTimeEvent> timeEvent in playerTimeEvents) {
            timeEvent.Value.checkedStatus = false;
        }

        //To load active events - start time and reachCount if exist
        HCXMLParser eventsDocument = HCXMLParser.OpenXMLParser (doc, root);

        if (eventsDocument != null) {
            eventsDocument.EnumirateNodes ("TimeEvent", ReadStoredTimeEvents, null, null);
        }

        //Init unchecked events start time from save
        foreach (KeyValuePair<string, PlayerTimeEvent> timeEvent in playerTimeEvents) {
            // Events missing from the save start now, or one interval back when default_check is
            // set so that they are due at once.
            if(!timeEvent.Value.checkedStatus) {
                if(timeEvent.Value.default_check) {
                    timeEvent.Value.StartTime = HCTime.GetTime().Subtract(timeEvent.Value.Interval);
                }
                else {
                    timeEvent.Value.StartTime = HCTime.GetTime();
                }
            }
        }
    }

    private void ReadStoredTimeEvents (HCXMLParser sender, object xml_node, object user_data)
    {
        String eventId = string.Empty;
        String eventPlayerStartTime = string.Empty;
        int eventReachCount = 0;

        //read Loop Reach count
        sender.GetValue (xml_node, "reachCount", ref eventReachCount);

        // reachCount is read even when id or start is missing, but it is only applied to known ids
        // with a parsable start.
        if (sender.GetValue (xml_node, "id", ref eventId) &&
            sender.GetValue (xml_node, "start", ref eventPlayerStartTime)) {
            DateTime startTime = new DateTime();
            // Start times are written in the current culture; a start that this culture cannot
            // read is tried in the invariant one, and an unparsable start falls back to its default.
            if ((DateTime.TryParse (eventPlayerStartTime, out startTime) ||
                 DateTime.TryParse (eventPlayerStartTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out startTime)) &&
                playerTimeEvents.ContainsKey (eventId)) {
                playerTimeEvents [eventId].StartTime = startTime;
                playerTimeEvents [eventId].checkedStatus = true;
                playerTimeEvents [eventId].reachCount = eventReachCount;
            }
        }
    }

    public override void StoreNet (XmlDocument doc, XmlElement root, int version)
    {
        HCXMLParser eventsDocument = HCXMLParser.OpenXMLParser (doc, root);

        if (eventsDocument != null) {
            foreach (KeyValuePair<string, PlayerTimeEvent> timeEvent in playerTimeEvents) {
                object xml_node = eventsDocument.CreateNode ("TimeEvent", null);
                if (xml_node != null) {
                    eventsDocument.SetValue (xml_node, "id", timeEvent.Key);
                    // reachCount is kept so that counts reached but not yet consumed survive a
                    // reload.
                    eventsDocument.SetValue (xml_node, "start", timeEvent.Value.StartTime.ToString ());

                    eventsDocument.SetValue (xml_node, "reachCount", timeEvent.Value.reachCount.ToString ());
                }
            }
        }
    }

    public override void Reset ()
    {
        //Reset all events
        foreach (KeyValuePair<string, PlayerTimeEvent> timeEvent in playerTimeEvents) {
            timeEvent.Value.checkedStatus = false;
            timeEvent.Value.StartTime = HCTime.GetTime ();
            timeEvent.Value.reachCount = 0;
        }

        // Makes the daily booster available right away after a reset.
        ForceReach ("daily_booster");
    }

    /// <summary>
    /// Resets the event and restart it's timer
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void ResetTimer (string id)
    {
        if (playerTimeEvents.ContainsKey (id)) {
            playerTimeEvents [id].StartTime = HCTime.GetTime ();
            playerTimeEvents [id].reachCount = 0;
        }
    }

    /// <summary>
    /// Time past since event's start time if over event's interval
    /// </summary>
    /// <returns>Time overflow.</returns>
    /// <param name="id">Identifier.</param>
    public TimeSpan GetOvertime (string id)
    {
        TimeSpan timeSpan = new TimeSpan ();

        // Zero unless the event is due; e.g. start 10:00, interval 1h, now 11:20 gives 20 minutes.
        if (IsOver (id) && playerTimeEvents.ContainsKey (id)) {
            // Compute difference
            DateTime currEndTime = playerTimeEvents [id].StartTime.Add (playerTimeEvents [id].Interval);
            timeSpan = HCTime.GetTime ().Subtract (currEndTime);
        }

        return timeSpan;
    }

    /// <summary>
    /// Is it time to happen event or not yet?
    /// </summary>
    /// <returns><c>true</c>, if over was ised, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public bool IsOver (string id)
    {
        bool isOver = false;
        if (playerTimeEvents.ContainsKey (id)) {
            DateTime endTime = playerTimeEvents [id].StartTime.Add (playerTimeEvents [id].Interval);

            DateTime currTime = HCTime.GetTime ();

            // Due exactly at start plus interval, not only after it.
            int diff = DateTime.Compare (currTime, endTime);

            isOver = diff >= 0;
        }
        return isOver;
    }

    /// <summary>
    /// Gets the event's interval.
    /// </summary>
    /// <returns>The interval.</returns>
    /// <param name="id">Identifier.</param>
    public TimeSpan GetInterval (string id)
    {
        // Unlike the other getters, this throws for an unknown id.
        return playerTimeEvents [id].Interval;
    }

    /// <summary>
    /// Gets the time left to event happen. 
    /// </summary>
    /// <returns>The time left.</returns>
    /// <param name="id">Identifier.</param>
    public TimeSpan GetTimeLeft (string id)
    {
        TimeSpan timeSpan = new TimeSpan ();

        if (playerTimeEvents.ContainsKey (id)) {
            // Goes negative once the event is overdue; it is not clamped to zero.
            timeSpan = playerTimeEvents [id].StartTime.Add (playerTimeEvents [id].Interval).Subtract (HCTime.GetTime ());
        }

        return timeSpan;
    }

    /// <summary>
    /// Forces the event's reach (timer and counter).
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void ForceReach (string id)
    {
        if (playerTimeEvents.ContainsKey (id)) {
            // Sets the start one interval back, so IsOver is true now; reachCount does not change
            // until Update runs.
            playerTimeEvents [id].StartTime = HCTime.GetTime ().Subtract (playerTimeEvents [id].Interval);
        }
    }

    /// <summary>
    /// Subscribe for loop event with Delegate
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="_delegate">Delegate.</param>
    public void SubscribeTimeEvent (string id, WeakDelegate<string>._Delegate _delegate)
    {
        if (playerTimeEvents.ContainsKey (id)) {
            playerTimeEvents [id].observer.Subscribe (_delegate);
        }
    }

    /// <summary>
    /// Unsubscribe from the specified timeEvent.
    /// </summary>
    /// <returns>The subscribe.</returns>
    /// <param name="id">Identifier.</param>
    /// <param name="_delegate">Delegate.</param>
    public void UnsubscribeTimeEvent (string id, WeakDelegate<string>._Delegate _delegate)
    {
        if (playerTimeEvents.ContainsKey (id)) {
            playerTimeEvents [id].observer.UnSubscribe (_delegate);
        }
    }

    public int GetReachCount (string timeEventId)
    {
        int reachCount = 0;

        if (playerTimeEvents.ContainsKey (timeEventId)) {
            reachCount = playerTimeEvents [timeEventId].reachCount;
        }

        return reachCount;
    }

    public void ResetReach (string timeEventId)
    {
        if (playerTimeEvents.ContainsKey (timeEventId)) {
            playerTimeEvents [timeEventId].reachCount = 0;
        }
    }

    public override void Update (float deltaTime)
    {
        // The keys are copied so that subscribers raised below may change the map without breaking
        // the loop.
        List<string> eventsIds = new List<string>(playerTimeEvents.Keys);

        foreach(var id in eventsIds)
        {
            if(playerTimeEvents[id].loop)
            {
                //now - start
                TimeSpan diffTime = HCTime.GetTime().Subtract(playerTimeEvents[id].StartTime);

                //we need convert timespan to seconds
                //set count of reach we have and start events again
                
                //save current timespan seconds - how much seconds in span event
                double interval = playerTimeEvents[id].Interval.TotalSeconds;
                double totalTime = diffTime.TotalSeconds;

                //how many interval we have
                int reachCount = (int)(totalTime / interval);

                if(reachCount > 0)
                {
                    // Several missed intervals are counted at once: 2.5 intervals elapsed adds 2,
                    // and the observer fires once, not twice.
                    playerTimeEvents[id].reachCount += reachCount;

                    //how many seconds we have to add
                    TimeSpan timeToAdd = TimeSpan.FromSeconds(interval * reachCount);

                    // Moves the start forward by whole intervals only, keeping the remainder; e.g.
                    // 2.5h elapsed with 1h interval leaves 0.5h toward the next.
                    playerTimeEvents[id].StartTime = playerTimeEvents[id].StartTime.Add(timeToAdd);

                    playerTimeEvents[id].observer.RaiseEvent(id);
                }
            }
        }
    }
}
