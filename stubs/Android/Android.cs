// Stand-in for the Android and Android.Support API members that the Droid head calls; each acts
// on the device stand-in (Cihaz) as the phone would.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.PM;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content
{
    public class Context
    {
    }

    public class ComponentName
    {
        public string PackageName { get; }
        public string ClassName { get; }

        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";

        public ComponentName Component { get; private set; }
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        /// <summary>
        /// The action argument is ignored in this stub, unlike Android, where the intent keeps it
        /// as its Action.
        /// </summary>
        public Intent(string action = null)
        {
        }

        public Intent SetComponent(ComponentName component)
        {
            Component = component;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras.TryGetValue(name, out var deger) ? deger : null;
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public int Which { get; }
        public DialogClickEventArgs(int which) { Which = which; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        /// <summary>
        /// Returns the activity itself in this stub, whereas on Android BaseContext is the context
        /// the activity wraps.
        /// </summary>
        public Context BaseContext => this;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Cihaz.Current.UygulamaBaslat(this, intent, requestCode);
        }

        internal void Olustur(Android.OS.Bundle bundle) => OnCreate(bundle);
        internal void Baslat() => OnStart();
        internal void Sonuc(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        M = 23,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always API 28 in this stub, where Android reports the level of the running device.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Ends the app on the device.</summary>
        public static void KillProcess(int pid)
        {
            // The pid is ignored: this stub closes the device whatever pid is passed, where
            // Android kills the given process.
            Cihaz.Current.Kapat();
        }
    }

    public static class Environment
    {
        public static string ExternalStorageDirectory => Cihaz.Current.HariciDepolama;
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Context context) { }
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
        public string Text { get; set; }
        public Android.Text.InputTypes InputType { get; private set; } = Android.Text.InputTypes.ClassText;

        public EditText(Context context) : base(context) { }

        public void SetRawInputType(Android.Text.InputTypes type)
        {
            InputType = type;
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast
    {
        readonly string metin;

        Toast(string metin) { this.metin = metin; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Cihaz.Current.ToastGoster(metin);
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Info(string tag, string msg)
        {
            Cihaz.Current.Gunluk("I/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Graphics
{
    public class Canvas
    {
    }
}

namespace Android.Support.V7.App
{
    public class AlertDialog
    {
        public class Builder
        {
            readonly Diyalog diyalog = new Diyalog();

            public Builder(Context context) { }

            public Builder SetTitle(string title)
            {
                diyalog.Baslik = title;
                return this;
            }

            public Builder SetView(Android.Views.View view)
            {
                // Only an EditText is kept and any other view is dropped, unlike Android, which
                // shows whatever view is given.
                diyalog.Giris = view as Android.Widget.EditText;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Buton(text, handler, -1);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Buton(text, handler, -2);

            Builder Buton(string text, EventHandler<DialogClickEventArgs> handler, int which)
            {
                diyalog.Butonlar.Add(text);
                var onceki = diyalog.Yanit;
                diyalog.Yanit = secilen =>
                {
                    if (secilen == text)
                        handler(this, new DialogClickEventArgs(which));
                    else
                        onceki?.Invoke(secilen);
                };
                return this;
            }

            public void Show()
            {
                Cihaz.Current.DiyalogAc(diyalog);
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Cihaz.Current.Izinler.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission)
        {
            return Cihaz.Current.ReddedilenIzinler.Contains(permission);
        }

        /// <summary>Asks the user; the answer comes later, as on Android.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            // The request code is ignored, and the answer only updates the device's permission
            // sets; unlike Android, no permission result is delivered back to the activity.
            Cihaz.Current.IzinIste(permissions);
        }
    }
}
