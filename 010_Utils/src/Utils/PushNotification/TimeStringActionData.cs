/*
 * Inspector-serialised entry for one comeback notification: TimeData is the release time in
 * seconds, and the two string ids are localization keys for the text and the action name. Public
 * setters let code change entries in place.
 */
using UnityEngine;

namespace Utils.PushNotification
{
    [System.Serializable]
    public class TimeStringActionData
    {
        [SerializeField]
        private int _timeData;

        [SerializeField]
        private string _textStringId;

        [SerializeField]
        private string _actionNameStringId;

        public int TimeData
        {
            get { return _timeData; }
            set { _timeData = value; }
        }

        public string TextStringId
        {
            get { return _textStringId; }
            set { _textStringId = value; }
        }

        public string ActionNameStringId
        {
            get { return _actionNameStringId; }
            set { _actionNameStringId = value; }
        }
    }
}
