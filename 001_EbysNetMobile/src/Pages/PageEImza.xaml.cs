/*
 * Shows the files of an e-signature package and the signature list of a selected file, and sends a
 * mobile-signature request for the whole package. The constructor stores the objects it is given
 * and loads the package contents from evrakHavaleIslemModel.EImzaUrl2. It keeps the result in
 * eImzaDosyaIcerik so that onSelected can map a chosen file name to its evrakBilgileri entry. The
 * toolbar item runs onMobilImza, which sends the same URL with the user's phone number. After each
 * server call, if App.IsLogin is not true, the app root is replaced with PageLogin.
 */
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace EbysNetMobile.Pages
{
    public partial class PageEImza : ContentPage
    {
        PageImajView pageImajView;
        PageHavaleEt pageHavaleEt;
        EvrakHavaleIslemModel evrakHavaleIslemModel;
        /// <summary>
        /// Passed on to PageBelgelerim after a successful mobile signature, so the list page
        /// reopens in the same operation mode.
        /// </summary>
        public int IslemTuru = 0;
        readonly ServiceManager manager = new ServiceManager();
        /// <summary>
        /// Null until EImzaDosyaIcerikleriGetir finishes deserializing; onSelected reads its
        /// parallel lists by position.
        /// </summary>
        EImzaDosyaIcerik eImzaDosyaIcerik;

        public PageEImza(PageImajView _pageImajView, PageHavaleEt _pageHavaleEt, EvrakHavaleIslemModel _evrakHavaleIslemModel,int _IslemTuru)
        {
            InitializeComponent();
            IslemTuru = _IslemTuru;
            ToolbarItems.Add(new ToolbarItem("Mobil İmza", "ic_sim_card_white_24dp.png", async () =>
            {
                onMobilImza();
            }));
            // The overlay starts fully transparent; onMobilImza darkens it to black at 0.5 while a
            // request runs, and every exit path there sets it back to 0 and Transparent.
            loadingBg.Opacity = 0;
            pageImajView = _pageImajView;
            pageHavaleEt = _pageHavaleEt;
            evrakHavaleIslemModel = _evrakHavaleIslemModel;
            // Not awaited, because it is async void, so the constructor returns and the page shows
            // while the list is still refreshing.
            EImzaDosyaIcerikleriGetir();
        }

        public async void EImzaDosyaIcerikleriGetir()
        {
            try
            {
                lsvBelgeler.IsPullToRefreshEnabled = true;
                lsvBelgeler.IsRefreshing = true;
                var obj = await manager.EImzaDosyaIcerikleriGetir(evrakHavaleIslemModel.EImzaUrl2);

                if (App.IsLogin == true)
                {
                    // The login check comes before parsing, so a logged-out response is never
                    // deserialized.
                    eImzaDosyaIcerik = JsonConvert.DeserializeObject<EImzaDosyaIcerik>(obj);
                    if (eImzaDosyaIcerik.evrakImzalanacak != null)
                    {
                        // The document list is bound only when evrakImzalanacak has entries; an
                        // empty list gets an alert and a null list gets a different one, and
                        // either way the spinner is stopped.
                        if (eImzaDosyaIcerik.evrakImzalanacak.Count > 0)
                        {
                            // The displayed items are the names in evrakAdlari, not the
                            // evrakImzalanacak entries that were counted.
                            lsvBelgeler.ItemsSource = eImzaDosyaIcerik.evrakAdlari;
                            lsvBelgeler.IsRefreshing = false;
                        }
                        else
                        {
                            lsvBelgeler.IsRefreshing = false;
                            await DisplayAlert("EBYSNet", "Dosyalar getirilemedi.", "Tamam");
                        }
                    }
                    else
                    {
                        lsvBelgeler.IsRefreshing = false;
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
                lsvBelgeler.IsRefreshing = false;
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }

        async void onSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selection events also fire with a null item when the selection is cleared; these are
            // ignored.
            if (e.SelectedItem == null) return;
            // The tapped name is located in evrakAdlari, and the same index picks the matching
            // entry in evrakBilgileri, so both lists must keep the same order.
            var secilenindex = eImzaDosyaIcerik.evrakAdlari.IndexOf(e.SelectedItem.ToString());
            try
            {
                lsvImzaBilgileri.IsPullToRefreshEnabled = true;
                lsvImzaBilgileri.IsRefreshing = true;
                var obj = await manager.ImzaListesi(eImzaDosyaIcerik.evrakBilgileri[secilenindex]);
                
                if (App.IsLogin == true)
                {
                    var model = JsonConvert.DeserializeObject<System.Collections.Generic.List<string>>(obj);
                    if (model != null)
                    {
                        lsvImzaBilgileri.ItemsSource = model;
                        lsvImzaBilgileri.IsRefreshing = false;
                    }
                    else
                    {
                        lsvImzaBilgileri.IsRefreshing = false;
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
                lsvImzaBilgileri.IsRefreshing = false;
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }
        async void onEImza()
        {
        }
        async void onMobilImza()
        {
            try
            {
                actIndicator2.IsRunning = true;
                loadingBg.BackgroundColor = Color.Black;
                loadingBg.Opacity = 0.5;

                string kullaniciTelNo = App.AsilKullaniciTelNo;
                // Trimming happens before the emptiness check, so a number made only of spaces,
                // such as "  ", becomes "" and is treated as missing.
                if (kullaniciTelNo != null) kullaniciTelNo = kullaniciTelNo.Trim();
                if (string.IsNullOrEmpty(kullaniciTelNo))
                {
                    actIndicator2.IsRunning = false;
                    loadingBg.Opacity = 0;
                    loadingBg.BackgroundColor = Color.Transparent;
                    await DisplayAlert("EBYSNet", "Telefon numaranızın sistemde kayıtlı olması gerekiyor. Sistem yöneticisi ile bağlantıya geçiniz.", "Tamam");
                    return;
                }
                
                var obj = await manager.MobilImza(evrakHavaleIslemModel.EImzaUrl2, kullaniciTelNo);
                if (App.IsLogin == true)
                {
                    // The reply is compared with its JSON-encoded form, including the quotes, so a
                    // bare ok without quotes counts as failure.
                    if (obj == "\"ok\"")
                    {
                        actIndicator2.IsRunning = false;
                        loadingBg.Opacity = 0;
                        loadingBg.BackgroundColor = Color.Transparent;
                        await DisplayAlert("Başarılı", "Belge havale edildi.", "Tamam");
                        ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(IslemTuru))
                        {
                            BarBackgroundColor = Color.FromHex("#2196F3"),
                            BarTextColor = Color.White                        
                        };
                        // The master page's detail is replaced first, then this navigation stack
                        // is popped back to its root.
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        actIndicator2.IsRunning = false;
                        loadingBg.Opacity = 0;
                        loadingBg.BackgroundColor = Color.Transparent;
                        await DisplayAlert("HATA", "Mobil imza gerçekleştirilemedi.", "Tamam");
                    }                    
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                }
            }
            catch (Exception ex)
            {
                actIndicator2.IsRunning = false;
                loadingBg.Opacity = 0;
                loadingBg.BackgroundColor = Color.Transparent;
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }

        async void Back(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
