/*
 * Shows the signed-in user's document dashboard: four counter labels and a list holding either
 * recent operations or one category of documents. IslemTuru records which list is on screen (0
 * recent operations, 2 pending transfers, 3 awaiting signature, 4 time-limited, 5 coordination, 6
 * waiting in the unit), so pull-to-refresh reloads the same one. A constructor value above 0 first
 * loads the dashboard and then opens that category. Tapping a row fetches the document's details
 * and operations and pushes PageImajView, and the hardware back button asks to sign out instead of
 * leaving.
 */
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EbysNetMobile.Pages
{
    public partial class PageBelgelerim : ContentPage
    {

        /// <summary>
        /// Also read by onRefresh; the category handlers update it before they fetch.
        /// </summary>
        public int IslemTuru;
        private readonly ServiceManager manager = new ServiceManager();

        public PageBelgelerim(int _islemTuru = 0)
        {
            InitializeComponent();
            IslemTuru = _islemTuru;

            ToolbarItems.Add(new ToolbarItem(
                     "Son İşlemler",
                     "ic_home_white_24dp.png",
                     new Action(async () =>
                     {
                         OnSonIslemler();
                     }),
                     ToolbarItemOrder.Default,
                     0));


            // Not awaited, so the fetch continues after the constructor returns.
            AnasayfaVerileriniGetir();
            // Runs once AnasayfaVerileriniGetir yields at its first await, so it clears the
            // indicator that method has just turned on.
            lsvBelgeler.IsRefreshing = false;


        }

        public async void AnasayfaVerileriniGetir()
        {
            try
            {
                lsvBelgeler.IsPullToRefreshEnabled = true;
                lsvBelgeler.IsRefreshing = true;


                String jsonAnasayfa = await manager.AnasayfaVerileriniGetir();

                if (App.IsLogin)
                {
                    AnaSayfaModel anaSayfa = JsonConvert.DeserializeObject<AnaSayfaModel>(jsonAnasayfa);
                    // A null anaSayfa, as from a body of the JSON literal null, throws here and is
                    // reported by the catch block instead.
                    if (anaSayfa.BildirimSayi != null)
                    {

                        textHavaleBekleyenCount.Text = anaSayfa.BildirimSayi.GelenBelgeler;
                        textImzaBekleyenCount.Text = anaSayfa.BildirimSayi.ImzaBekleyenler;
                        textKoordinasyonCount.Text = anaSayfa.BildirimSayi.KoordinasyonBekleyenler;
                        textBirimimdeBekleyenCount.Text = anaSayfa.BildirimSayi.BirimimdeBekleyenler ;

                        lsvBelgeler.ItemsSource = anaSayfa.SonIslemler;
                        lsvBelgeler.IsRefreshing = false;

                        // Only codes 2 to 6 have a case; a value of 1 or anything above 6 leaves
                        // the dashboard shown.
                        if (IslemTuru > 0)
                        {

                            switch (IslemTuru)
                            {
                                // The handlers take a null sender and args because they use
                                // neither; each sets the title and issues a second fetch for its
                                // category.
                                case (2): OnHavaleBekleyen(null, null);
                                    break; 
                                case (3): OnImzaBekleyen(null, null);
                                    break;
                                case (4): OnSureliBelgeler(null, null);
                                   break;
                                case (5): OnKoordinasyon(null, null);
                                   break;
                                case (6): OnBirimimdeBekleyen(null, null);
                                   break;
                            }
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
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new PageLogin());
                }




            }
            catch (Exception e)
            {
                lsvBelgeler.IsRefreshing = false;
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }

        public async void EvraklarimGetir(int tur)
        {

            try
            {
                lsvBelgeler.IsRefreshing = true;
                // tur is one of the IslemTuru category codes, and the response has the same shape
                // as the dashboard's.
                string jsonEvraklar = await manager.EvraklarimGetir(tur);
                // Parsed before the App.IsLogin check, so a body that fails to parse shows the
                // error alert even when App.IsLogin is false.
                AnaSayfaModel anaSayfa = JsonConvert.DeserializeObject<AnaSayfaModel>(jsonEvraklar);

                if (App.IsLogin)
                {
                    if (anaSayfa.BildirimSayi != null)
                    {
                        textHavaleBekleyenCount.Text = anaSayfa.BildirimSayi.GelenBelgeler;
                        textImzaBekleyenCount.Text = anaSayfa.BildirimSayi.ImzaBekleyenler;
                        textKoordinasyonCount.Text = anaSayfa.BildirimSayi.KoordinasyonBekleyenler;
                        textBirimimdeBekleyenCount.Text = anaSayfa.BildirimSayi.BirimimdeBekleyenler;
                        lsvBelgeler.ItemsSource = anaSayfa.SonIslemler;
                        lsvBelgeler.IsRefreshing = false;
                    }
                    else
                    {
                        lsvBelgeler.IsRefreshing = false;
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    }
                }
                else
                {

                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new PageLogin());
                }



            }
            catch (Exception e)
            {
                lsvBelgeler.IsRefreshing = false;
                await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");

            }

        }

        private async void OnSonIslemler()
        {

            Title = "Son İşlemler";
            // Reset to 0 so a later pull-to-refresh reloads the dashboard rather than the last
            // category.
            IslemTuru = 0;
            AnasayfaVerileriniGetir();

        }

        private async void OnBirimimdeBekleyen(object sender, EventArgs e)
        {
            Title = "Birimimde Bekleyenler";
            // Set before the fetch, so a pull-to-refresh started meanwhile asks for this same
            // category.
            IslemTuru = 6;
            EvraklarimGetir(6);
        }



        private async void OnHavaleBekleyen(object sender, EventArgs e)
        {
            Title = "Havale Bekleyenler";
            IslemTuru = 2; //Bekleyen havaleler
            EvraklarimGetir(2);
        }

        private async void OnImzaBekleyen(object sender, EventArgs e)
        {
            Title = "Paraf/İmza Bekleyenler";
            IslemTuru = 3; //İmza Bekleyenlerim
            EvraklarimGetir(3);
        }

        private async void OnSureliBelgeler(object sender, EventArgs e)
        {
            Title = "Süreli Belgeler";
            IslemTuru = 4; //Süreli belgeler
            EvraklarimGetir(4);
        }

        private async void OnKoordinasyon(object sender, EventArgs e)
        {
            Title = "Koordinasyonlar";
            IslemTuru = 5; //Koordinasyonlar
            EvraklarimGetir(5);
        }



        private async void onSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            // The row selection is cleared next so the same document can be tapped again. Clearing
            // it raises this handler once more with a null item, which the check above ignores.
            var belge = (SonIslemEvrak)e.SelectedItem;

            ((ListView)sender).SelectedItem = null;

            BelgeDetayGetir(belge.EvrakID);

        }


        public async void BelgeDetayGetir(string evrakId)
        {
            try
            {

                lsvBelgeler.IsRefreshing = true;
                // The two requests run one after the other, and the spinner stays on until both
                // have returned.
                string jsonEvrakDetay = await manager.BelgeDetayGetir(evrakId);
                string jsonEvrakIslemleri = await manager.EvrakIslemleriGetir(evrakId);
                // Cleared before the login check, so the indicator is off whichever branch
                // follows.
                lsvBelgeler.IsRefreshing = false;
                if (App.IsLogin)
                {
                    EvrakBilgiHakkinda evrakDetay = JsonConvert.DeserializeObject<EvrakBilgiHakkinda>(jsonEvrakDetay);
                    EvrakIslemleri evrakIslemleri = JsonConvert.DeserializeObject<EvrakIslemleri>(jsonEvrakIslemleri);
                    // A detail without an EvrakID is treated as a server error, and no page is
                    // opened.
                    if (evrakDetay.EvrakID != null)
                    {
                        await Navigation.PushAsync(new PageImajView(this, evrakDetay, evrakIslemleri));
                    }
                    else
                    {
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    }

                }
                else
                {
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new PageLogin());
                }



            }
            catch (Exception e)
            {
                lsvBelgeler.IsRefreshing = false;
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }


        private async void onRefresh(object sender, EventArgs e)
        {
            // Reloads whatever list IslemTuru says is showing; 0 and any value without a case,
            // such as 1, reload the dashboard.
            switch (IslemTuru)
            {
                case 0:
                    //Son işlemler    
                    AnasayfaVerileriniGetir();
                    break;
                case (2):
                    //Bekleyen havaleler
                    EvraklarimGetir(2);

                    break;
                case (3):
                    //İmza Bekleyen Evraklar
                    EvraklarimGetir(3);

                    break;
                case (4):
                    // SÜRELİ BELGELERİM
                    EvraklarimGetir(4);
                    break;
                case (5):
                    // Koordinasyonlar
                    EvraklarimGetir(5);
                    break;
                case (6):
                    // Birimimde Bekleyenler
                    EvraklarimGetir(6);
                    break;
                default:
                    AnasayfaVerileriniGetir();
                    break;

            }
        }


        private async void Back(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();

        }


        /// <summary>
        /// Builds a coloured card with a bold white caption; renk must be a hex string that
        /// Color.FromHex accepts. Only Android gets a shadow, and the caption size is 10 on iOS, 12
        /// on Windows Phone and 14 on Android.
        /// </summary>
        private Frame KartOlustur(string renk, string baslik, int count = 0)
        {
            var frame = new Frame
            {
                OutlineColor = Color.FromHex("9E9E9E"),
                BackgroundColor = Color.FromHex(renk)
            };

            Device.OnPlatform(iOS: () =>
            {
                frame.HasShadow = false;
            });
            Device.OnPlatform(WinPhone: () =>
            {
                frame.HasShadow = false;
            });

            Device.OnPlatform(Android: () =>
            {
                frame.HasShadow = true;
            });

            var lblBaslik = new Label
            {
                Text = baslik,
                TextColor = Color.FromHex("FFFFFF"),
                FontAttributes = FontAttributes.Bold
            };

            // The unnamed first argument binds to Device.OnPlatform's iOS parameter.
            Device.OnPlatform(() =>
            {
                lblBaslik.FontSize = 10;
            });
            Device.OnPlatform(WinPhone: () =>
            {
                lblBaslik.FontSize = 12;
            });

            Device.OnPlatform(Android: () =>
            {
                lblBaslik.FontSize = 14;
            });

            frame.Content = lblBaslik;

            return frame;
        }

        protected override bool OnBackButtonPressed()
        {
            // The override must return at once, so the confirmation dialog is queued on the main
            // thread and answered later.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert("Çıkış", "Çıkış yapmak istediğinize emin misiniz?", "Evet", "Hayır");
                if (answer)
                {
                    // Sign-out is done by the platform's ILocalize implementation obtained from
                    // DependencyService; answering Hayır leaves the page as it is.
                    DependencyService.Get<ILocalize>().CikisYap();
                }
            });

            // True if you don't want the native Back-Button behaviour, false if you want it!
            return true;
        }

    }
}
