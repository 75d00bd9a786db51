/*
 * Implements ILocalize for Android and registers it through the Xamarin.Forms Dependency attribute
 * below, so shared code can reach platform features. It ends the process, shows a text-entry
 * AlertDialog whose button clicks report back through the popup's OnPopupClosed, and forwards
 * signing requests to MainActivity. On Android 6.0 (M) and later it first checks
 * read-external-storage permission. If that permission is missing, it starts a permission request
 * and returns null instead of a task, so the caller has to handle null and try again once access
 * is granted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Support.V7.App;
using Android.Text;
using Android.Widget;
using EbysNetMobile.Core;
using EbysNetMobile.Droid;
using System.Runtime;
using Android.OS;
using Android.Content;
using Android;
using Android.Content.PM;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(EbysNetMobile.Droid.Localize))]
namespace EbysNetMobile.Droid
{
    public class Localize : ILocalize
    {
        /// <summary>
        /// Request code passed to RequestPermissions; the grant result reported back to the
        /// activity carries this same value.
        /// </summary>
        private const int REQUEST_EXTERNAL_STORAGE = 1;
        const string storageReadPermission = Manifest.Permission.ReadExternalStorage;
        #region ILocalize implementation

        /// <summary>
        /// Kills the current process by its own pid, so the app ends at once rather than through
        /// the normal activity shutdown.
        /// </summary>
        public void CikisYap()
        {
            int pid = Android.OS.Process.MyPid();
            Android.OS.Process.KillProcess(pid);
        }

        /// <summary>
        /// Builds the dialog from the popup's Title, Text, InputType and the first two Buttons
        /// entries, so Buttons needs at least two items or the indexing throws.
        /// </summary>
        public void ShowPopup(EntryPopup popup)
        {
            var p = new AlertDialog.Builder(Xamarin.Forms.Forms.Context);
            EditText edit = new EditText(Xamarin.Forms.Forms.Context)
            {
                Text = popup.Text
            };

            // For Password popups the raw input type becomes a number class, which brings up a
            // numeric keypad for the field.
            if (popup.InputType == EntryPopup.EntryPopupType.Password)
                edit.SetRawInputType(Android.Text.InputTypes.ClassNumber);
            p.SetView(edit);

            p.SetTitle(popup.Title);

            // Both handlers read edit.Text at click time, so the args carry what the user typed,
            // with the clicked button's label to tell the two apart.
            p.SetPositiveButton(popup.Buttons[0], delegate (object senderAlert, Android.Content.DialogClickEventArgs args)
            {
                popup.OnPopupClosed(new EntryPopupClosedArgs()
                {
                    Button = popup.Buttons[0],
                    Text = edit.Text
                });
            });

            p.SetNegativeButton(popup.Buttons[1], delegate (object senderAlert, Android.Content.DialogClickEventArgs args)
            {
                popup.OnPopupClosed(new EntryPopupClosedArgs()
                {
                    Button = popup.Buttons[1],
                    Text = edit.Text
                });
            });

            p.Show();
        }
        /// <summary>
        /// Forms.Context must be the MainActivity, otherwise mainActivity is null. The activity's
        /// pending task is returned only when reading is allowed; the request branch falls through
        /// to return null.
        /// </summary>
        public System.Threading.Tasks.Task<List<String>> ImzaUygulamasiAc(string eImzaDosyaIcerik, string telefon, string zdAdres, string zdKullanici, string zdSifre, string mobilImzaAdres, string SID)
        {
            MainActivity mainActivity = Xamarin.Forms.Forms.Context as MainActivity;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(mainActivity, storageReadPermission) != Permission.Granted)
                {
                    RequestReadExternalStoragePermission(mainActivity);
                }
                else
                {
                    return mainActivity.ImzaUygulamasiAc(eImzaDosyaIcerik, telefon, zdAdres, zdKullanici, zdSifre, mobilImzaAdres, SID);
                }
            }
            else
            {
                return mainActivity.ImzaUygulamasiAc(eImzaDosyaIcerik, telefon, zdAdres, zdKullanici, zdSifre, mobilImzaAdres, SID);
            }
            return null;
        }

        /// <summary>
        /// Both branches issue the same request; the rationale check only adds a second log line
        /// when the system reports that an explanation should be shown.
        /// </summary>
        private void RequestReadExternalStoragePermission(MainActivity mainActivity)
        {
            Android.Util.Log.Info("Info", "ReadExternalStorage permission has NOT been granted. Requesting permission.");
            if(Android.Support.V4.App.ActivityCompat.ShouldShowRequestPermissionRationale(mainActivity, storageReadPermission))
            {
                Android.Util.Log.Info("Info", "ReadExternalStorage izni isteniyor");
                Android.Support.V4.App.ActivityCompat.RequestPermissions(mainActivity, new string[]{storageReadPermission}, REQUEST_EXTERNAL_STORAGE);
            }
            else
            {
                Android.Support.V4.App.ActivityCompat.RequestPermissions(mainActivity, new string[] { storageReadPermission }, REQUEST_EXTERNAL_STORAGE);
            }
        }
        #endregion
    }
}
