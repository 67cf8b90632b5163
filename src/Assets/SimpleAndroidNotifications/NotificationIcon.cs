/*
 * Small icon choices for an Android notification, numbered Bell 0 through Star 5.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Clock,
        Event,
        Heart,
        Message,
        Star
    }
}
