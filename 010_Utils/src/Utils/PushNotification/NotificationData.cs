/*
 * Immutable description of one notification: its id, text, action name and the seconds until
 * release, which the Android core uses as its delay. The parameterless form gives id 0, empty
 * strings and a release time of 0, which PushNotificationBase.RegisterNotifications skips.
 */
namespace Utils.PushNotification
{
    public class NotificationData
    {
        public NotificationData(int id, string text, string actionName, int releaseTimeInSeconds)
        {
            Id = id;
            Text = text;
            ActionName = actionName;
            ReleaseTimeInSeconds = releaseTimeInSeconds;
        }

        public NotificationData()
        {
            Id = 0;
            Text = string.Empty;
            ActionName = string.Empty;
            ReleaseTimeInSeconds = 0;
        }

        public int Id { get; private set; }
        public string Text { get; private set; }
        public string ActionName { get; private set; }
        public int ReleaseTimeInSeconds { get; private set; }
    }
}
