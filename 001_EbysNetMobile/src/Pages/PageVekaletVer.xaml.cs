/*
 * Lets the signed-in user find another user by search, choose one or more of their own profiles
 * and set a start and end time, then sends these through ServiceManager.VekaletVer. The
 * constructor sets default times and starts loading profiles. Typing drives SearchHasta, list taps
 * fill the SecilenKullanici fields and SeciliProfilIdler, and the toolbar button runs
 * onVekaletVer, which checks every choice before asking for confirmation. After each server call
 * App.IsLogin is checked, and when it is false the main page is replaced by the login page. A
 * reply of "1" counts as success and also ends at the login page.
 */
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace EbysNetMobile.Pages
{
    public partial class PageVekaletVer : ContentPage
    {
        ServiceManager manager = new ServiceManager();
        /// <summary>
        /// Filled from the chosen Kullanici row; empty means no user is chosen, which onVekaletVer
        /// rejects.
        /// </summary>
        string SecilenKullaniciID;
        string SecilenKullaniciProfilID;
        /// <summary>
        /// Read only by the confirmation question in onVekaletVer.
        /// </summary>
        string SecilenAdSoyad = "";
        /// <summary>
        /// Null until ProfilleriYukle deserialises the reply; it is also lsvProfiller's
        /// ItemsSource, so toggles change these same objects.
        /// </summary>
        List<KullaniciProfil> Profiller;
        /// <summary>
        /// IDs of toggled-on profiles in tap order, kept in step with each profile's Secili flag;
        /// onVekaletVer joins them with "-".
        /// </summary>
        List<string> SeciliProfilIdler = new List<string>();
        public PageVekaletVer()
        {
            InitializeComponent();
            SecilenKullaniciID = "";
            SecilenKullaniciProfilID = "";
            // The extra minute keeps the default start from already being in the past when the
            // user confirms; in the last minute of the day it falls on the next day.
            DateTime baslangic = DateTime.Now.AddMinutes(1);
            dpkTarihBas.Date = baslangic;
            tpkSaatBas.Time = baslangic.TimeOfDay;
            // The end default is exactly one day after now, so it passes both the end-after-now
            // and end-after-start checks in onVekaletVer.
            dpkTarih.Date = (DateTime.Now.AddDays(1));
            tpkSaat.Time = (DateTime.Now.TimeOfDay);
            ToolbarItems.Add(new ToolbarItem("Vekalet Ver", "ic_done_all_white_24dp.png", async () =>
            {
                onVekaletVer();
            }, ToolbarItemOrder.Primary));
            // Not awaited, because ProfilleriYukle is async void; the page shows before the
            // profiles arrive.
            ProfilleriYukle();
        }

        /// <summary>
        /// Stores the chosen user's ID, profile ID and name; a later tap overwrites them, so only
        /// one user is kept.
        /// </summary>
        private async void onSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return; //ItemSelected is called on deselection, which results in SelectedItem being set to null
            var data = (Kullanici)e.SelectedItem;
            SecilenKullaniciID = data.ID;
            SecilenKullaniciProfilID = data.KullaniciProfilID;
            SecilenAdSoyad = data.AdiSoyadi;
        }  
        /// <summary>
        /// Toggles the tapped profile: a selected one turns white with blue text and leaves
        /// SeciliProfilIdler, an unselected one turns green with white text and joins it. Clearing
        /// the list's selection afterwards lets the same row be tapped again; that clearing
        /// re-enters this handler with null, which the check above stops.
        /// </summary>
        private async void onProfilSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return; //ItemSelected is called on deselection, which results in SelectedItem being set to null
            var data = (KullaniciProfil)e.SelectedItem;
            // ItemsSource is cleared and set again so the list redraws the changed colours, since
            // KullaniciProfil raises no change notifications.
            lsvProfiller.ItemsSource = null;
            foreach (var p in Profiller)
            {
                if(p.ID == data.ID)
                {
                    if(p.Secili)
                    {
                        p.Renk = "White";
                        p.Secili = false;
                        p.TextRenk = "#2196F3";
                        SeciliProfilIdler.Remove(p.ID);
                    }
                    else
                    {
                        p.Renk = "#8BC34A";
                        p.Secili = true;
                        p.TextRenk = "White";
                        SeciliProfilIdler.Add(p.ID);
                    }
                }
            }
            lsvProfiller.ItemsSource = Profiller;
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Loads the current user's profiles into lsvProfiller; a null or empty list is reported as
        /// a server error.
        /// </summary>
        public async void ProfilleriYukle()
        {
            try
            {
                string json = await manager.KullaniciProfilleriniGetir(App.KullaniciGirisModel.kullanici.ID);
                // Read only after the reply arrives; when false the reply is ignored and the page
                // goes to login.
                if (App.IsLogin)
                {
                    Profiller = JsonConvert.DeserializeObject<List<KullaniciProfil>>(json);
                    if(Profiller != null && Profiller.Count > 0)
                    {
                        // A single profile is preselected exactly as a tap would select it,
                        // including adding its ID, so the user need not tap it.
                        if(Profiller.Count == 1)
                        {
                            Profiller[0].Renk = "#8BC34A";
                            Profiller[0].Secili = true;
                            Profiller[0].TextRenk = "White";
                            SeciliProfilIdler.Add(Profiller[0].ID);
                        }
                        lsvProfiller.ItemsSource = Profiller;
                        lsvProfiller.IsRefreshing = false;
                    }
                    else
                    {
                        lsvProfiller.IsRefreshing = false;
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    }
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as unreadable JSON or a null App.KullaniciGirisModel, ends
                // here with a generic alert.
                lsvProfiller.IsRefreshing = false;
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }

        /// <summary>
        /// Asks the server for users matching the lowercased text and shows them in lsvKullanici;
        /// the refresh indicator is switched on first and switched off on the success, empty-reply
        /// and exception paths.
        /// </summary>
        public async void SearchHasta(string text)
        {
            try
            {
                lsvKullanici.IsPullToRefreshEnabled = true;
                lsvKullanici.IsRefreshing = true;
                string json = await manager.VekaletKullaniciAra(text);
                if (App.IsLogin)
                {
                    // A reply without Kullanicilar is reported as a server error; a null model
                    // throws instead and lands in the catch block.
                    KullaniciListesi model = JsonConvert.DeserializeObject<KullaniciListesi>(json);
                    if(model.Kullanicilar != null)
                    {
                        // An earlier search that answers after the text has changed shows nothing.
                        if (text == sboxHasta.Text?.ToLower())
                            lsvKullanici.ItemsSource = model.Kullanicilar;
                        lsvKullanici.IsRefreshing = false;
                    }
                    else
                    {
                        lsvKullanici.IsRefreshing = false;
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    }
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                }
            }
            catch (Exception ex)
            {
                lsvKullanici.IsRefreshing = false;
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }  

        /// <summary>
        /// Searches only from three characters up; shorter text clears the results.
        /// </summary>
        private void onTextChanged(object sender, TextChangedEventArgs e)
        {
            // E.g. "ab" clears the list while "abc" searches for "abc"; each further keystroke
            // starts a new search, and the text check in SearchHasta drops stale replies.
            if (e.NewTextValue.Length > 2)
                SearchHasta(e.NewTextValue.ToLower());
            else
                lsvKullanici.ItemsSource = null;
        }

        /// <summary>
        /// Searches on any non-empty text, even one or two characters, unlike onTextChanged.
        /// </summary>
        private async void onSearchClick(object sender, EventArgs e)
        {
            if (sboxHasta.Text != null && sboxHasta.Text != "" && sboxHasta.Text != string.Empty)
            {
                SearchHasta(sboxHasta.Text.ToLower());
            }
        }

        /// <summary>
        /// Checks in a fixed order (user, profiles, end after now, end after start, start after
        /// now), shows one warning and stops at the first failure, then asks for confirmation
        /// before sending.
        /// </summary>
        private async void onVekaletVer()
        {
            // Combines the date picker's day with the time picker's hours, minutes and seconds;
            // the date picker's own time part is ignored.
            DateTime bitTarih = new DateTime(dpkTarih.Date.Year, dpkTarih.Date.Month, dpkTarih.Date.Day,
                    tpkSaat.Time.Hours, tpkSaat.Time.Minutes, tpkSaat.Time.Seconds);
            if (string.IsNullOrEmpty(SecilenKullaniciID))
            {
                await DisplayAlert("Uyarı", "Lütfen kullanıcı seçiniz.", "Tamam");
                return;
            }
            if (SeciliProfilIdler.Count == 0)
            {
                await DisplayAlert("Uyarı", "Lütfen profil seçiniz.", "Tamam");
                return;
            }
            // Joins the IDs with "-" and no trailing separator, e.g. ["3","7"] gives "3-7".
            string profilIdler = "";
            for (int i = 0; i < SeciliProfilIdler.Count; i++)
            {
                if(i > 0)
                {                    
                    profilIdler += "-";
                }
                profilIdler += SeciliProfilIdler[i];
            }
            // E.g. an end of 10:00 today, confirmed at 10:05, fails here before the start time is
            // even built.
            if (bitTarih < DateTime.Now)
            {
                await DisplayAlert("Uyarı", "Bitiş tarihi şu andan küçük olamaz.", "Tamam");
                return;
            }
            DateTime basTarih = new DateTime(dpkTarihBas.Date.Year, dpkTarihBas.Date.Month, dpkTarihBas.Date.Day,
                    tpkSaatBas.Time.Hours, tpkSaatBas.Time.Minutes, tpkSaatBas.Time.Seconds);
            if(bitTarih < basTarih)
            {
                await DisplayAlert("Uyarı", "Bitiş tarihi başlangıç tarihinden küçük olamaz.", "Tamam");
                return;
            }
            // Checked last, so a start that is both in the past and after the end gets the
            // end-before-start warning instead.
            if(basTarih < DateTime.Now)
            {
                await DisplayAlert("Uyarı", "Başlangıç tarihi şu andan küçük olamaz.", "Tamam");
                return;
            }
            // The confirmation and the call run in a posted main-thread action, so onVekaletVer
            // returns before the user answers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var success = await DisplayAlert("Vekalet Verme", SecilenAdSoyad + " kişisine vekalet vermek istiyor musunuz?", "Evet", "Hayır");
                if (success)
                {
                    try
                    {
                        // Sends the current user's ID, the chosen user and profile IDs, both times
                        // and the joined profile IDs.
                        string json = await manager.VekaletVer(App.KullaniciGirisModel.kullanici.ID, SecilenKullaniciID, SecilenKullaniciProfilID, basTarih, bitTarih, profilIdler);
                        if (App.IsLogin)
                        {
                            // Only the exact reply "1" counts as success; any other text,
                            // including empty, shows the failure alert.
                            if(json == "1")
                            {
                                await DisplayAlert("EBYSNet", "Vekalet işlemi gerçekleştirildi. Sistemden çıkış yapılacak.", "Tamam");
                                // After success the page is replaced by a new login page, as the
                                // alert announces.
                                Application.Current.MainPage = new NavigationPage(new PageLogin());
                            }
                            else
                            {
                                await DisplayAlert("Hata", "Vekalet işlemi gerçekleştirilemedi.", "Tamam");
                            }
                        }
                        else
                        {
                            Application.Current.MainPage = new NavigationPage(new PageLogin());
                        }
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    }
                }
            });
        }

        /// <summary>
        /// Returning true stops the back button from leaving this page directly; instead the user
        /// is asked, and on yes the ILocalize service's CikisYap runs.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var success = await DisplayAlert("Çıkış", "Çıkış yapmak istediğinize emin misiniz?", "Evet", "Hayır");
                if (success)
                {
                    DependencyService.Get<ILocalize>().CikisYap();
                }
            });
            return true;
        }
    }
}
