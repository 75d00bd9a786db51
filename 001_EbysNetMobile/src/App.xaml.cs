/*
 * Sets up the Xamarin.Forms application, whose static properties hold values that every page
 * shares for the whole session, such as the login flag, server addresses, login model, master page
 * and session ID. The constructor opens on a login page. OnStart registers for Firebase push
 * notifications and saves each refreshed token under a key for the platform through VeriKaydet.
 * VeriKaydet and VeriGetir wrap Application.Properties as a string key-value store that is kept
 * across restarts once saved.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using EbysNetMobile.Models;
using EbysNetMobile.Pages;


namespace EbysNetMobile
{
    public class App : Application
    {
        public static bool IsLogin { get; set; }

        public static string IpAdres { set; get; }
        public static string EbysNetSunucuAdres { set; get; }

        public static GirisModel KullaniciGirisModel { set; get; }

        public static PageMaster PageMaster { get; set; }

        public static string SessionID { get; set; }

        public static string SmsSifre { set; get; }

        public static string AsilKullaniciTelNo { set; get; }

        readonly Sevices.ServiceManager manager = new Sevices.ServiceManager();

        public App()
        {
            IsLogin = false;
            // Wrapping the login page in a NavigationPage lets later pages be pushed onto and
            // popped from a navigation stack.
            MainPage = new NavigationPage(new PageLogin());
        }

        protected override void OnStart()
        {
            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.RegisterForPushNotifications();

            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnTokenRefresh += async (s, p) =>
            {
                // iOS and Android tokens are stored under separate keys, so code reading a token
                // back through VeriGetir must use the key that matches Device.RuntimePlatform. On
                // any other platform no token is stored.
                if (Device.RuntimePlatform == "iOS")
                {
                    App.VeriKaydet("NotIosRegId", p.Token);


                }
                else if (Device.RuntimePlatform == "Android")
                {
                    App.VeriKaydet("NotAndRegId", p.Token);
                }


            };

            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {

            };

            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {

                foreach (System.Collections.Generic.KeyValuePair<string, object> data in p.Data)
                {

                }


            };

            Plugin.FirebasePushNotification.CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
            {

                if (!String.IsNullOrEmpty(p.Identifier))
                {
                    foreach (System.Collections.Generic.KeyValuePair<string, object> data in p.Data)
                    {
                    }
                }

            };

        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public static void VeriKaydet(string key, string value)
        {
            // Assigning through the indexer replaces any earlier value for the same key, and the
            // save call persists the whole Properties dictionary, not just this entry.
            Current.Properties[key] = value;
            Current.SavePropertiesAsync();
        }

        public static string VeriGetir(string key)
        {
            // A key that was never saved gives null, so callers must check for it. A stored value
            // is returned through ToString.
            if (Current.Properties.ContainsKey(key))
            {
                return Current.Properties[key].ToString();
            }
            return null;
        }

        public static void AktifHesapDegistir()
        {
        }


    }
}
