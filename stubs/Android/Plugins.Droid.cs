// Stand-ins for the Android halves of Xam.Plugins.Forms.ImageCircle and
// Plugin.FirebasePushNotification.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace ImageCircle.Forms.Plugin.Droid
{
    public class ImageCircleRenderer
    {
        /// <summary>
        /// Keeps the renderer in the app; the device screen shows a CircleImage as any image.
        /// </summary>
        public static void Init()
        {
        }
    }
}

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        /// <summary>
        /// An intent that carries push data opened the app: hands that data on as an opened
        /// notification.
        /// </summary>
        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            if (intent == null || intent.Extras.Count == 0)
                return;
            var data = intent.Extras.ToDictionary(e => e.Key, e => (object)e.Value);
            ((FirebasePushNotification)CrossFirebasePushNotification.Current).NotificationOpened(data);
        }
    }
}
