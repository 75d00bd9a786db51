/*
 * Builds the side menu from the signed-in user in App.KullaniciGirisModel: photo, name, unit, and
 * a list of Item rows whose Id drives the switch in onSelected. Picking a row replaces the Detail
 * of the PageMaster that is MainPage with a new blue-barred NavigationPage, signs out by making a
 * fresh PageLogin the main page, or calls KendiHesabinaDon. KendiHesabinaDon asks the server for
 * another profile, stores the returned model and rebuilds both Detail and Master, so a new
 * PageMenu shows the new user.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using EbysNetMobile.Models;
using ImageCircle.Forms.Plugin.Abstractions;

namespace EbysNetMobile.Pages
{
    public partial class PageMenu : ContentPage
    {
        private readonly ServiceManager manager = new ServiceManager();

        /// <summary>
        /// Requires App.KullaniciGirisModel and its kullanici to be set; the constructor reads them
        /// without null checks.
        /// </summary>
        public PageMenu()
        {
            InitializeComponent();

            //Resim bilgisi var ise yükle
            {
                if (string.IsNullOrEmpty(App.KullaniciGirisModel.kullanici.Base64Resim))
                    imgUser.Source = ImageSource.FromFile("user.png");
                else
                {
                    // The bytes are decoded once. The stream factory wraps them in a new
                    // MemoryStream on each call, so the image can be loaded again.
                    byte[] ImageFotoBase64 = Convert.FromBase64String(App.KullaniciGirisModel.kullanici.Base64Resim);
                    imgUser.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(ImageFotoBase64));
                }
            }

            txtUser.Text = App.KullaniciGirisModel.kullanici.AdiSoyadi;
            txtBirim.Text = App.KullaniciGirisModel.kullanici.BirimAdi;

            var items = new List<Item>();

            items.Add(new Item { Id = 0, Title = "Belgelerim", Icon = "ic_bookmark_border_black_24dp.png" });
            // Id 1 and Id 5 take the same slot. A user with a null VekilKullaniciID gets Vekalet
            // Ver; any other user gets Kendi Hesabıma Dön. That is why the menu changes after a
            // profile switch rebuilds it.
            if (App.KullaniciGirisModel.kullanici.VekilKullaniciID == null)
            {
                items.Add(new Item { Id = 1, Title = "Vekalet Ver", Icon = "ic_perm_identity_black_24dp.png" });
            }
            else
            {
                items.Add(new Item { Id = 5, Title = "Kendi Hesabıma Dön", Icon = "ic_perm_identity_black_24dp.png" });
            }
            items.Add(new Item { Id = 2, Title = "Vekaletler ve Hesaplar", Icon = "ic_people_outline_black_24dp.png" });
            items.Add(new Item { Id = 3, Title = "Hakkında", Icon = "ic_info_outline_black_24dp.png" });
            items.Add(new Item { Id = 4, Title = "Çıkış", Icon = "ic_highlight_off_black_24dp.png" });

            lswMenuItems.ItemsSource = items;
            // Selects Belgelerim to match the detail page that PageMaster starts with.
            lswMenuItems.SelectedItem = items.First();
        }

        private void onSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            // Returns unless MainPage is a PageMaster, because every branch below casts it to one.
            if (Application.Current.MainPage.GetType() != typeof(PageMaster))
                return;
            if (Application.Current.MainPage == null)
                return;

            var item = (Item)e.SelectedItem;
            switch (item.Id)
            {
                case 0: // Belgelerim Sayfası

                    ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(0))
                    {
                        BarBackgroundColor = Color.FromHex("#2196F3"),
                        BarTextColor = Color.White
                    };
                    break;
                case 1: // Vekalet Ver

                    ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageVekaletVer())
                    {
                        BarBackgroundColor = Color.FromHex("#2196F3"),
                        BarTextColor = Color.White
                    };
                    break;
                case 2: // Vekaletler ve Hesaplar

                    ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageVekaletHesap())
                    {
                        BarBackgroundColor = Color.FromHex("#2196F3"),
                        BarTextColor = Color.White
                    };
                    break;
                case 3: // Hakkında

                    ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageHakkinda())
                    {
                        BarBackgroundColor = Color.FromHex("#2196F3"),
                        BarTextColor = Color.White
                    };

                    break;
                // Replaces the whole MainPage, so it is no longer a PageMaster. That is why the
                // final IsPresented step skips Id 4.
                case 4: // Çıkış

                    // Login Sayfasını yükle
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                    break;
                case 5: //Kendi hesabına dön
                    // KendiHesabinaDon is async void and not awaited, so the menu closes below
                    // before the server replies.
                    KendiHesabinaDon();
                    break;
            }

            // Çıkış butonu dışında tüm menülerde
            // Menü penceresini kapat
            if (item.Id != 4)
                ((PageMaster)Application.Current.MainPage).IsPresented = false;
        }

        /// <summary>
        /// Calls AlternatifProfileGec with the current kullanici's ID and KullaniciProfilID and
        /// "2"; PageVekaletler calls the same service with "1".
        /// </summary>
        public async void KendiHesabinaDon()
        {
            try
            {
                string kullanici = await manager.AlternatifProfileGec(App.KullaniciGirisModel.kullanici.ID, App.KullaniciGirisModel.kullanici.KullaniciProfilID, "2");
                GirisModel sonuc = JsonConvert.DeserializeObject<GirisModel>(kullanici);
                // Only a model with a user replaces the current one; a failed switch keeps it.
                if (sonuc?.kullanici == null)
                {
                    await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    return;
                }
                // Replaced before the pages are rebuilt, because the new PageMenu's constructor
                // reads the user details from this model.
                App.KullaniciGirisModel = sonuc;

                ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(0))
                {
                    BarBackgroundColor = Color.FromHex("#2196F3"),
                    BarTextColor = Color.White
                };
                ((PageMaster)Application.Current.MainPage).Master = new PageMenu() { Title = "Menü" };

            }
            catch (Exception ex)
            {
                // An exception is only reported; the current model and pages stay as they were.
                await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
            }
        }
    }

    /// <summary>
    /// One menu row bound to lswMenuItems; onSelected casts the selection back to Item and switches
    /// on Id.
    /// </summary>
    public class Item
    {
        public int Id { set; get; }
        public string Title { set; get; }
        public string Icon { set; get; }
    }
}
