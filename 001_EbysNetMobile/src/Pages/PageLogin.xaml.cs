/*
 * Drives sign-in. The constructor restores the saved server address and user name. doLogin checks
 * input, calls manager.Login and parses the JSON into a GirisModel kept in
 * App.KullaniciGirisModel, then either goes straight to VekaletVerilmisMi or first asks for a
 * verification code in an EntryPopup. VekaletVerilmisMi finishes the login: it may first offer to
 * take back an active proxy, then saves the credentials, sets App.IsLogin and makes a new
 * PageMaster the application's main page. While work runs, a dimmed loadingBg overlay and
 * actIndicator2 are shown, and each failure path resets both before giving control back.
 */
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using Xamarin.Forms;
using EbysNetMobile.Models;
using EbysNetMobile.Core;

namespace EbysNetMobile.Pages
{
    public partial class PageLogin : ContentPage
    {
        /// <summary>
        /// Shared by doLogin and VekaletVerilmisMi for the Login and VekaletGeriAl requests.
        /// </summary>
        private readonly ServiceManager manager = new ServiceManager();

        public PageLogin()
        {
            InitializeComponent();
            // Hides the bar of the NavigationPage that hosts this page; PageMenu's exit option
            // wraps a new PageLogin in one.
            SetValue(NavigationPage.HasNavigationBarProperty, false);

            // The overlay starts invisible; doLogin raises it to 0.5 over black while a request
            // runs.
            loadingBg.Opacity = 0;

            // IP Adresi ve Kullanıcı Adı Getir
            string IpAdres = App.VeriGetir("IpAdres");
            // The user name is filled in only when a server address was saved, so on a first run
            // both stay empty.
            if (IpAdres != null && IpAdres != "")
            {
                App.IpAdres = IpAdres;
                entKullaniciAdi.Text = App.VeriGetir("KullaniciAdi");
            }
        }

        private async void doLogin(object sender, EventArgs e)
        {
            #region Kontrol
            // IP Adres Kontrolü
            string IpAdres = App.VeriGetir("IpAdres");
            // Reads the persisted value rather than App.IpAdres, so an address must have been
            // saved under IpAdres (AyarlariKaydet stores one). This check runs before the overlay
            // appears, so there is nothing to reset.
            if (IpAdres == null || IpAdres == "")
            {
                DisplayAlert("EBYSNet", "Öncelikle EBYSNet sunucu ayarlarını giriniz!", "Tamam");
                return;
            }

            actIndicator2.IsRunning = true;
            loadingBg.BackgroundColor = Color.Black;
            loadingBg.Opacity = 0.5;

            // Kullanıcı Bilgi Kontrolü
            if (entKullaniciAdi.Text == null || entKullaniciParola.Text == null)
            {
                // Only null is rejected here, which is an entry that was never typed into; an
                // entry that was typed in and then cleared holds an empty string and is sent on to
                // the server.
                await DisplayAlert("EBYSNet", "Kullanıcı Adı/Şifre giriniz", "Tamam");
                entKullaniciParola.Text = "";
                entKullaniciParola.Focus();
                actIndicator2.IsRunning = false;
                loadingBg.Opacity = 0;
                loadingBg.BackgroundColor = Color.Transparent;
                return;
            }
            #endregion

            #region Login
            try
            {
                // The result is parsed as GirisModel JSON. If the body is the literal null, sonuc
                // is null and reading hata throws. That exception, a network error and malformed
                // JSON all reach the catch below and show the same server-error alert.
                string kullanici = await manager.Login(entKullaniciAdi.Text, entKullaniciParola.Text);

                GirisModel sonuc = JsonConvert.DeserializeObject<GirisModel>(kullanici);

                // A non-null hata means the server reported an error. A null kullanici with no
                // hata means the credentials were refused.
                if (sonuc.hata == null)
                {
                    if (sonuc.kullanici != null)
                    {
                        // Kullanıcı bilgileri Cihaz belleğine kaydet
                        App.KullaniciGirisModel = sonuc;

                        // The model is stored before any code check because VekaletVerilmisMi
                        // reads the user from App.KullaniciGirisModel. SmsSifre "-1" skips the
                        // prompt. Any other value is the code the user must type, and it is
                        // compared on the device without another request.
                        if (sonuc.SmsSifre == "-1")
                        {
                            VekaletVerilmisMi();
                        }
                        else
                        {
                            // The overlay is cleared before the popup because the popup handler
                            // resets it again only for a wrong code. Closing with İptal leaves
                            // nothing to undo.
                            actIndicator2.IsRunning = false;
                            loadingBg.Opacity = 0;
                            loadingBg.BackgroundColor = Color.Transparent;

                            var entryPopup = new EntryPopup("Doğrulama Kodu", string.Empty, EntryPopup.EntryPopupType.Password, new string[] { "Tamam", "İptal" });
                            // This handler runs after doLogin has returned. Only Tamam is acted
                            // on, so any other button just closes the popup and the user can try
                            // again.
                            entryPopup.PopupClosed += (object o, EntryPopupClosedArgs closedArgs) =>
                            {
                                if (closedArgs.Button == "Tamam")
                                {
                                    // An exact, case-sensitive string match against the code that
                                    // came in the login response.
                                    if (closedArgs.Text == sonuc.SmsSifre)
                                    {
                                        VekaletVerilmisMi();
                                    }
                                    else
                                    {
                                        // Not awaited, so the overlay reset below runs while the
                                        // alert is still on screen.
                                        DisplayAlert("Hata", "Dogrulama kodu hatalı!", "Tamam");
                                        actIndicator2.IsRunning = false;
                                        loadingBg.Opacity = 0;
                                        loadingBg.BackgroundColor = Color.Transparent;
                                    }
                                }
                            };
                            entryPopup.Show();
                        }
                    }
                    else
                    {
                        await DisplayAlert("EBYSNet", "Kullanıcı bilgileri hatalı!", "Tamam");
                        entKullaniciParola.Focus();
                        actIndicator2.IsRunning = false;
                        loadingBg.Opacity = 0;
                        loadingBg.BackgroundColor = Color.Transparent;
                    }
                }
                else
                {
                    await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    actIndicator2.IsRunning = false;
                    loadingBg.Opacity = 0;
                    loadingBg.BackgroundColor = Color.Transparent;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                actIndicator2.IsRunning = false;
                loadingBg.Opacity = 0;
                loadingBg.BackgroundColor = Color.Transparent;
            }
            #endregion
        }

        /// <summary>
        /// Completes a login whose user is already in App.KullaniciGirisModel. If VerilenVekaletID
        /// is null, empty or "0", the user goes straight in. Any other value means the proxy must
        /// be taken back through manager.VekaletGeriAl before entry; declining leaves the user on
        /// this page.
        /// </summary>
        public async void VekaletVerilmisMi()
        {
            #region Vekalet Verilmiş ise geri al opsiyonu
            if (App.KullaniciGirisModel.kullanici.VerilenVekaletID != "0" && App.KullaniciGirisModel.kullanici.VerilenVekaletID != null && App.KullaniciGirisModel.kullanici.VerilenVekaletID != "")
            {
                // Posted to the main thread so the dialog and the page changes run there, whether
                // the caller was doLogin or the popup's PopupClosed handler.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    bool answer =
                    await DisplayAlert("Vekalet",
                    App.KullaniciGirisModel.kullanici.VerilenVekaletAdiSoyadi + " kullanıcısına verilmiş aktif vekaletiniz vardır."
                    + " Sisteme giriş yapabilmek için vekaleti geri almanız gerekmektedir. Vekaleti geri almak ister misiniz?", "Evet", "Hayır");

                    if (answer == true)
                    {
                        try
                        {
                            string geriAl = await manager.VekaletGeriAl(App.KullaniciGirisModel.kullanici.VerilenVekaletID);
                            // Only the exact string "1" counts as success; any other reply shows
                            // the failure alert.
                            if (geriAl == "1")
                            {
                                #region Giriş bilgilerini kaydet
                                // Kullanıcı adını kaydet
                                App.VeriKaydet("KullaniciAdi", entKullaniciAdi.Text);

                                // Unlike the branch below, only the user name is saved here, not
                                // the password.
                                App.IsLogin = true;

                                // Keeps the phone number of the user who actually signed in. Later
                                // profile switches in PageMenu and PageVekaletler replace
                                // App.KullaniciGirisModel, so this is the only copy that survives
                                // them.
                                App.AsilKullaniciTelNo = App.KullaniciGirisModel.kullanici.TelefonNo2;

                                // Girişe başarılı ise MainPage 'e geçiş yap
                                var masterPage = new PageMaster();
                                // App.PageMaster is set before the page becomes MainPage. The
                                // overlay is left on because this login page is no longer shown.
                                App.PageMaster = masterPage;
                                Application.Current.MainPage = masterPage;
                                #endregion
                            }
                            else
                            {
                                await DisplayAlert("Hata", "Vekalet geri alınamadı.", "Tamam");
                                actIndicator2.IsRunning = false;
                                loadingBg.Opacity = 0;
                                loadingBg.BackgroundColor = Color.Transparent;
                            }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                            actIndicator2.IsRunning = false;
                            loadingBg.Opacity = 0;
                            loadingBg.BackgroundColor = Color.Transparent;
                        }
                    }
                    else
                    {
                        actIndicator2.IsRunning = false;
                        loadingBg.Opacity = 0;
                        loadingBg.BackgroundColor = Color.Transparent;
                    }
                });
            }
            else
            {
                #region Giriş bilgilerini kaydet
                // Kullanıcı adını kaydet
                App.VeriKaydet("KullaniciAdi", entKullaniciAdi.Text);
                App.VeriKaydet("KullaniciSifre", entKullaniciParola.Text);

                App.IsLogin = true;

                App.AsilKullaniciTelNo = App.KullaniciGirisModel.kullanici.TelefonNo2;

                // Girişe başarılı ise MainPage 'e geçiş yap
                var masterPage = new PageMaster();
                App.PageMaster = masterPage;
                Application.Current.MainPage = masterPage;
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Hands this page instance to PageAyarlar as it is pushed.
        /// </summary>
        private async void onSetting(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PageAyarlar(this));
        }

        /// <summary>
        /// Updates App.IpAdres for the running session and persists it under IpAdres, the key that
        /// the constructor and doLogin read.
        /// </summary>
        public void AyarlariKaydet(string IpAdres)
        {
            App.IpAdres = IpAdres;
            App.VeriKaydet("IpAdres", IpAdres);
        }
    }
}
