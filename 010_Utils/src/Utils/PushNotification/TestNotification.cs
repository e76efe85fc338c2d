/*
 * Debug notification built from inspector fields: one NotificationData with testText as the text,
 * testTitle as the action name and releaseTime as the delay. Init disables it outside debug
 * builds, though Enabled and ReleaseTime can still be set afterwards, as the controller's cheat
 * does.
 */
using UnityEngine;

namespace Utils.PushNotification
{
    public class TestNotification : PushNotificationBase
    {
        [SerializeField] private string testTitle;
        [SerializeField] private string testText;
        [SerializeField] private int releaseTime;

        public int ReleaseTime
        {
            set { releaseTime = value; }
            get { return releaseTime; }
        }

        public override void Init()
        {
            base.Init();
            if (!Debug.isDebugBuild)
            {
                _enabled = false;
            }
        }
        protected override NotificationData[] ProcessNotifications()
        {
            return new[] { new NotificationData(id, testText, testTitle, releaseTime) };
        }

        public override void DrawInspector()
        {
        }
    }
}
