// Stand-in for Plugin.FirebasePushNotification: the phone's push service. The stand-in phone gives it
// the device token and taps its notifications.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    /// <summary>
    /// Only Data is carried here. The plugin's own arguments also hold the action identifier and
    /// the notification type.
    /// </summary>
    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotification
    {
        public string Token { get; set; }

        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;

        public void OpenNotification(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
        }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotification Current { get; } = new FirebasePushNotification();
    }
}
