/*
 * Lists the profiles the active user can act for, taken from
 * App.KullaniciGirisModel.aktifKullaniciVekaletEdilenler with no server call, and lets the user
 * switch into one. After the user confirms, manager.AlternatifProfileGec returns a new GirisModel
 * that replaces the stored one. The Detail and Master of the PageMaster are then rebuilt so they
 * show the new profile.
 */
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EbysNetMobile.Pages
{
    public partial class PageVekaletler : ContentPage
    {
        private readonly ServiceManager manager = new ServiceManager();

        public PageVekaletler()
        {
            InitializeComponent();
            Icon = "ic_perm_identity_white_24dp_2.png";
            VekaletleriListele();
        }

        public void VekaletleriListele()
        {
            lsvVekaletler.IsPullToRefreshEnabled = true;
            lsvVekaletler.IsRefreshing = true;
            // The initial load and pull-to-refresh both just rebind the in-memory list, so
            // IsRefreshing is set and cleared in the same call and the spinner stops at once.
            lsvVekaletler.ItemsSource =
                App.KullaniciGirisModel.aktifKullaniciVekaletEdilenler;
            lsvVekaletler.IsRefreshing = false;
        }

        private async void onSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            var item = (AktifKullaniciProfil)e.SelectedItem;
            // The selection is cleared right after this dialog is queued, without waiting for the
            // answer. The null selection that follows is what the check at the top ignores.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool answer = await DisplayAlert("Vekalet Hesabına Geçme",
                     item.Adi + " " + item.Soyadi + " vekaletine geçmek istiyor musunuz?", "Evet", "Hayır");
                if (answer == true)
                {
                    try
                    {
                        // Sends the chosen profile's ID and KullaniciProfilID with "1"; PageMenu's
                        // KendiHesabinaDon sends "2".
                        string kullanici = await manager.AlternatifProfileGec(item.ID, item.KullaniciProfilID, "1");
                        GirisModel sonuc = JsonConvert.DeserializeObject<GirisModel>(kullanici);
                        // Only a model with a user replaces the current one; a failed switch keeps it.
                        if (sonuc?.kullanici == null)
                        {
                            await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                            return;
                        }
                        // Set before the new PageMenu is built, because that constructor reads the
                        // user from this model.
                        App.KullaniciGirisModel = sonuc;

                        ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(0));
                        ((PageMaster)Application.Current.MainPage).Master = new PageMenu() { Title = "Menü" };

                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    }
                }
            });

            ((ListView)sender).SelectedItem = null;

        }

        private async void onRefresh(object sender, EventArgs e)
        {
            // Rereads the same in-memory list; new entries appear only after
            // App.KullaniciGirisModel has been replaced.
            VekaletleriListele();
        }
    }
}
