// Stand-in for the shared half of Plugin.FirebasePushNotification (not served here): the
// members App.OnStart subscribes to. There is no Firebase here: registering hands out a token
// of this install later, on the caller's synchronization context, as the real service answers.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public string Token { get; }
        public FirebasePushNotificationTokenEventArgs(string token) { Token = token; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public IDictionary<string, object> Data { get; }
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public string Identifier { get; }
        public IDictionary<string, object> Data { get; }
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data, string identifier = "")
        {
            Identifier = identifier;
            Data = data;
        }
    }

    public interface IFirebasePushNotification
    {
        string Token { get; }
        void RegisterForPushNotifications();
        event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;
        event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationAction;
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; set; } = new FirebasePushNotification();
    }

    public class FirebasePushNotification : IFirebasePushNotification
    {
        public string Token { get; private set; }

        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationAction;

        /// <summary>
        /// The real plugin gets its token from Firebase Cloud Messaging, but this stub makes a
        /// random 32-character hex token once per instance. It raises OnTokenRefresh with that
        /// token on every call, posted to the caller's context or, with none, to the thread pool.
        /// </summary>
        public void RegisterForPushNotifications()
        {
            if (Token == null)
                Token = Guid.NewGuid().ToString("N");
            var context = SynchronizationContext.Current;
            SendOrPostCallback bildir = _ => OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(Token));
            if (context != null)
                context.Post(bildir, null);
            else
                ThreadPool.QueueUserWorkItem(_ => bildir(null));
        }

        /// <summary>Raised by the platform half when the app is opened from a notification.</summary>
        public void NotificationOpened(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
        }
    }
}
