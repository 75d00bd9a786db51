/*
 * Hosts the Xamarin.Forms app and bridges it to an external signing app. ImzaUygulamasiAc starts
 * that app's activity with the document content and connection values as intent extras, then
 * stores a fresh TaskCompletionSource and hands its task to the caller. When the other app
 * returns, OnActivityResult completes that same source: an empty list on cancel or read failure,
 * ["1", file content] on success, ["2", error value] on the second outcome. Each call replaces the
 * stored source, so only the latest request can be completed. Firebase push intents are processed
 * both at launch and when a new intent reaches the running activity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using ImageCircle.Forms.Plugin.Droid;
using Plugin.FirebasePushNotification;
using Xamarin.Forms.Platform.Android;

namespace EbysNetMobile.Droid
{
    /// <summary>
    /// ConfigurationChanges stops the activity from being recreated on rotation or screen-size
    /// change, so the stored completion source is kept while the signing app is open.
    /// </summary>
    [Activity(Label = "EbysNet", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Set by ImzaUygulamasiAc and completed by OnActivityResult; each path through
        /// OnActivityResult calls SetResult at most once, since a second call on the same source
        /// would throw.
        /// </summary>
        public TaskCompletionSource<List<String>> EimzaTaskCompletionSource { set; get; }

        protected override void OnCreate(Bundle bundle)
        {
            // The layout resources must be assigned before base.OnCreate, which inflates the tab
            // bar and toolbar from them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(bundle);
            Xamarin.Forms.Forms.Init(this, bundle);
            ImageCircleRenderer.Init();
            LoadApplication(new App());
            // Passing the launch Intent handles a notification tap that started the app;
            // OnNewIntent covers taps while the activity is already running.
            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
        }
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            FirebasePushNotificationManager.ProcessIntent(this, intent, true);
        }

        /// <summary>
        /// Every completing path uses the current EimzaTaskCompletionSource, so ImzaUygulamasiAc
        /// must have created it before a result arrives.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // On cancel, the pending task completes with an empty list, so awaiting callers resume
            // and do nothing.
            if (resultCode == Result.Canceled)
            {
                EimzaTaskCompletionSource.SetResult(new List<String>());
                return;
            }

            // Result codes other than Ok and Canceled, and Ok results whose sonuc is neither "OK"
            // nor "OK2", return without completing the task.
            List<String> bilgilerListesi = new List<String>();
            if (resultCode == Result.Ok)
            {

                String sonuc = data.GetStringExtra("sonuc");
                if (sonuc == "OK")
                {
                    String dosyaAdi = data.GetStringExtra("sonuc2");
                    // The file name comes from the other app. It is resolved to a full path and
                    // must stay inside the Jalrovik folder, so names such as "../x" are rejected
                    // and leave the task pending.
                    var imzaKlasoru = Path.GetFullPath(Android.OS.Environment.ExternalStorageDirectory + "/Jalrovik/");
                    // imzaKlasoru keeps its trailing slash after GetFullPath, so a sibling folder
                    // such as Jalrovik2 cannot pass the prefix check, while "a/b.txt" resolves
                    // inside the folder and passes.
                    var dosyaYolu = Path.GetFullPath(Path.Combine(imzaKlasoru, dosyaAdi));
                    if (!dosyaYolu.StartsWith(imzaKlasoru, StringComparison.Ordinal))
                        return;
                    String eimzaIcerigi = "";
                    // A read failure is treated as missing storage permission. The user sees a
                    // toast, and the task completes with an empty list.
                    try
                    {
                        using (StreamReader sr = new StreamReader(dosyaYolu))
                        {
                            eimzaIcerigi = sr.ReadToEnd();
                        }
                    }
                    catch (Exception)
                    {
                        Toast.MakeText(BaseContext, "Uygulamanın eimza dosyasını okuması için, uygulamaya depo okuma izni verin! İmza okunamadı!", ToastLength.Long).Show();
                        EimzaTaskCompletionSource.SetResult(bilgilerListesi);
                        return;
                    }
                    // Success list: index 0 is the status "1" and index 1 is the whole file text.
                    bilgilerListesi.Add("1");
                    bilgilerListesi.Add(eimzaIcerigi);
                    EimzaTaskCompletionSource.SetResult(bilgilerListesi);
                }
                else if (sonuc == "OK2")
                {
                    String hataDeger = data.GetStringExtra("sonuc2");
                    // Status "2" is paired with the sonuc2 extra as received, so callers tell the
                    // outcomes apart by the first element.
                    bilgilerListesi.Add("2");
                    bilgilerListesi.Add(hataDeger);
                    EimzaTaskCompletionSource.SetResult(bilgilerListesi);
                }
            }
        }

        public System.Threading.Tasks.Task<List<String>> ImzaUygulamasiAc(string eImzaDosyaIcerik, string telefon,
            string zdAdres, string zdKullanici, string zdSifre, string mobilImzaAdres, string SID)
        {
            // An explicit component targets one activity in another package; if that app is not
            // installed, starting the activity throws ActivityNotFoundException.
            Intent intent = new Intent(Intent.ActionMain);
            intent.SetComponent(new ComponentName("tr.com.velvaro.eimzauygulama", "tr.com.velvaro.eimzauygulama.EimzaBelgeActivity"));
            intent.PutExtra("EIDI", eImzaDosyaIcerik);
            intent.PutExtra("TN", telefon);
            intent.PutExtra("ZDA", zdAdres);
            intent.PutExtra("ZDK", zdKullanici);
            intent.PutExtra("ZDS", zdSifre);
            intent.PutExtra("SNE", "1");
            intent.PutExtra("MIA", mobilImzaAdres);
            intent.PutExtra("SID", SID);
            this.StartActivityForResult(intent, 0);
            // Creating the source after StartActivityForResult works because OnActivityResult
            // cannot run until this method has returned to the UI loop; any earlier source is
            // replaced without being completed.
            EimzaTaskCompletionSource = new TaskCompletionSource<List<String>>();
            return EimzaTaskCompletionSource.Task;
        }
    }
}
