/*
 * Shows a document's page images full screen, and runs actions on the document through
 * ServiceManager. The page has a top and a bottom toolbar that a tap shows or hides, pinch zoom,
 * panning while zoomed, and paging by swipe or button. The constructor shows the model's first
 * image from base64, or a placeholder. It builds every button and puts in the top bar only the
 * action buttons whose EvrakIslemleri flag is the string "True". Paging changes PageIndex and
 * calls ImajGetir, which fetches that page's base64 image by its thumbnail ID; the ResimYuklendiMi
 * flag blocks swipe paging until the fetch ends. Pinch and pan share currentScale, startScale and
 * xOffset/yOffset, which each gesture writes back when it completes and which OnSizeAllocated
 * re-reads from the image. The handlers that call the service do so behind a loading overlay,
 * mostly treat the literal reply "null" as success, and open a login page when App.IsLogin is
 * false after the call.
 */
using EbysNetMobile.Core;
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EbysNetMobile.Pages
{
    /// <summary>
    /// Page state is kept in fields so the gesture handlers, the button handlers and the async
    /// image fetch can all share it.
    /// </summary>
    public class PageImajView : ContentPage
    {
        /// <summary>
        /// The document this page shows. Its EvrakID keys the service calls here, and its Thumblar
        /// list gives the ID of each page image, indexed by PageIndex.
        /// </summary>
        private EvrakBilgiHakkinda evrakModel;
        /// <summary>
        /// PageIndex is the zero-based position in Thumblar. PageCount is Thumblar.Count as read at
        /// construction, and every range check such as PageIndex + 1 &lt; PageCount uses that
        /// value.
        /// </summary>
        int PageIndex, PageCount;
        /// <summary>
        /// True while no page fetch is pending. Swipe paging in OnPanUpdated acts only while it is
        /// true, so the later Running updates of a swipe that stays past the threshold cause no
        /// further page change while the fetch runs.
        /// </summary>
        bool ResimYuklendiMi;
        /// <summary>
        /// A single service instance serves every request made from this page.
        /// </summary>
        readonly ServiceManager manager = new ServiceManager();

        /// <summary>
        /// Image translation saved at the end of the last pinch or pan. Both gestures build new
        /// translations from these values, not from the live ones, and store them back when the
        /// gesture completes.
        /// </summary>
        private double xOffset;
        private double yOffset;
        private double originalWidth;
        private double originalHeight;

        /// <summary>
        /// Page size as last seen by OnSizeAllocated; the pinch math divides by it to turn
        /// positions into proportions.
        /// </summary>
        private double ScreenWidth;
        private double ScreenHeight;
        /// <summary>
        /// currentScale is the zoom kept across gestures, floored at 1 by every pinch update;
        /// startScale is the image scale at the moment the current pinch began.
        /// </summary>
        private double currentScale = 1;
        private double startScale = 1;
        /// <summary>
        /// True between pinch Started and Completed, so pan events raised during a pinch do not
        /// move the image.
        /// </summary>
        bool ZoomYapiliyorMu;

        PanGestureRecognizer panGesture;
        /// <summary>
        /// Backing field for ShowEverything.
        /// </summary>
        bool showEverything;
        /// <summary>
        /// imageAlt is the bottom bar with detail, paging and close; imageUst is the top bar with
        /// the allowed actions or the coordination notice.
        /// </summary>
        StackLayout imageAlt;
        WrapLayout imageUst;

        Button backButton;
        Button btnImajIleri;
        Button btnImajGeri;
        Button btnEvrakBilgileri;
        Button btnHavaleEt;
        Button btnTakipEt;
        Button btnArsiv;
        Button btnIadeEt;
        Button btnYenidenBaslat;
        Button btnKoordinasyon;
        Button btnTeslimAl;

        BoxView topBox;
        BoxView topBox2;
        Image image;
        ContentView imageContainer;

        Label indexLabel;
        AbsoluteLayout absoluteLayout;

        double LastX, LastY;

        /// <summary>
        /// The list page this view was opened from. Its IslemTuru picks the label of the transfer
        /// button and is passed on to PageHavaleEt.
        /// </summary>
        private PageBelgelerim belgelerimPage;
        /// <summary>
        /// Loading overlay, created on first use by LoadingGoster and left in the layout from then
        /// on.
        /// </summary>
        ActivityIndicator aIImajView;
        StackLayout lBgImajView;

        protected override void OnAppearing()
        {
            // Turned back to visible each time the page appears, for example after returning from
            // the detail or transfer page.
            ShowEverything = true;
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
        /// <summary>
        /// Shows or hides both toolbars together. The setter dereferences imageAlt and imageUst, so
        /// it can only run once the constructor has built them; OnAppearing and taps both come
        /// after that.
        /// </summary>
        public bool ShowEverything
        {
            get { return showEverything; }
            set
            {
                showEverything = value;
                imageAlt.IsVisible = showEverything;
                imageUst.IsVisible = showEverything;
            }
        }

        /// <summary>
        /// Builds the whole UI in code. _belgelerimPage must be non-null because its IslemTuru is
        /// read here, and evrakIslemleri only decides which action buttons go into the top bar.
        /// </summary>
        public PageImajView(PageBelgelerim _belgelerimPage, EvrakBilgiHakkinda model, EvrakIslemleri evrakIslemleri)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, "");



            belgelerimPage = _belgelerimPage;

            evrakModel = model;

            // IlkResim holds the first page as base64 and is decoded once here. A null or empty
            // value leaves the array null, and the bundled placeholder image is shown instead.
            byte[] ImageFotoBase64 = String.IsNullOrEmpty(model.IlkResim) ? null : Convert.FromBase64String(model.IlkResim);


            var currentPage = 0;
            // The page count comes from the thumbnail list.
            var maxPage = model.Thumblar.Count;

            PageIndex = 0;
            PageCount = maxPage;

            // FromStream takes a factory, and each call of it wraps the decoded bytes in a new
            // MemoryStream.
            image = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit,
                Source = String.IsNullOrEmpty(model.IlkResim) ? ImageSource.FromFile("onizlemedevam.png") : ImageSource.FromStream(() => new MemoryStream(ImageFotoBase64))
            };

            // The gestures are attached to this container rather than to the image. The handlers
            // cast sender to ContentView and transform its Content, which is the image.
            imageContainer = new ContentView
            {
                Content = image
            };

            // A tap anywhere on the image area toggles both toolbars.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += OnTapped;
            imageContainer.GestureRecognizers.Add(tapGesture);


            // Pinch and pan share the scale and offset fields; see OnPinchUpdated and
            // OnPanUpdated.
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            imageContainer.GestureRecognizers.Add(pinchGesture);

            panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            imageContainer.GestureRecognizers.Add(panGesture);

            // An absolute layout lets both toolbars float over the full-size image.
            absoluteLayout = new AbsoluteLayout
            {
                BackgroundColor = Color.Gray
            };


            // The label is one-based: on index 0 of 5 pages it reads 1 / 5.
            indexLabel = new Label { Text = (currentPage + 1).ToString() + " / " + maxPage.ToString(), TextColor = Color.White, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center };

            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // iOS buttons are smaller, for example 35x25 here against 40x30.
            btnImajIleri = new Button { Text = ">", WidthRequest = Device.OnPlatform(35, 40, 40), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.Black, BackgroundColor = Color.FromHex("#F3F3F3"), HorizontalOptions = LayoutOptions.Start };
            btnImajGeri = new Button { Text = "<", WidthRequest = Device.OnPlatform(35, 40, 40), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.Black, BackgroundColor = Color.FromHex("#F3F3F3"), HorizontalOptions = LayoutOptions.Start };
            btnEvrakBilgileri = new Button { Text = "Detay", WidthRequest = Device.OnPlatform(70, 80, 80), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.Black, BackgroundColor = Color.FromHex("#F3F3F3"), HorizontalOptions = LayoutOptions.Start };
            backButton = new Button { Text = "Kapat", WidthRequest = Device.OnPlatform(70, 80, 80), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.Black, BackgroundColor = Color.FromHex("#F3F3F3") };

            // When the list page's operation type is 3, the same orange button is labelled for
            // initial/signature instead of transfer; both labels run OnHavaleEtClicked.
            if (belgelerimPage.IslemTuru == 3)
            {
                btnHavaleEt = new Button { Text = "Paraf/İmza", WidthRequest = Device.OnPlatform(75, 95, 95), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.White, BackgroundColor = Color.FromHex("#FF5722") };
            }
            else
            {
                btnHavaleEt = new Button { Text = "Havale Et", WidthRequest = Device.OnPlatform(75, 95, 95), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.White, BackgroundColor = Color.FromHex("#FF5722") };
            }


            btnTakipEt = new Button { Text = "Takip", WidthRequest = Device.OnPlatform(55, 55, 55), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.Black, BackgroundColor = Color.FromHex("#F3F3F3") };
            btnArsiv = new Button { Text = "Arşiv", WidthRequest = Device.OnPlatform(55, 55, 55), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.Black, BackgroundColor = Color.FromHex("#F3F3F3") };
            btnIadeEt = new Button { Text = "İade Et", WidthRequest = Device.OnPlatform(60, 60, 60), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.Black, BackgroundColor = Color.FromHex("#F3F3F3") };
            btnYenidenBaslat = new Button { Text = "Yeniden Başlat", WidthRequest = Device.OnPlatform(85, 105, 105), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.Black, BackgroundColor = Color.FromHex("#F3F3F3") };
            btnKoordinasyon = new Button { Text = "Onay/Red", WidthRequest = Device.OnPlatform(75, 75, 75), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.White, BackgroundColor = Color.FromHex("#FF5722") };
            btnTeslimAl = new Button { Text = "Teslim Al", WidthRequest = Device.OnPlatform(75, 95, 95), HeightRequest = Device.OnPlatform(25, 30, 30), FontSize = 12, TextColor = Color.White, BackgroundColor = Color.FromHex("#FF5722") };

            // Kapat pops this page off the navigation stack without awaiting the pop.
            backButton.Clicked += (sender, e) => {
                Navigation.PopAsync();
            };
            // Detay opens the detail page for the same model and awaits the push.
            btnEvrakBilgileri.Clicked += async (sender, e) => {
                await Navigation.PushAsync(new PageBelgeDetay(evrakModel));
            };
            btnIadeEt.Clicked += OnGeriGonderClicked;
            btnHavaleEt.Clicked += OnHavaleEtClicked;
            btnYenidenBaslat.Clicked += OnYenidenBaslatClicked;
            btnTakipEt.Clicked += OnTakipEtClicked;
            btnArsiv.Clicked += OnArsivClicked;
            btnImajGeri.Clicked += OnGeriClicked;
            btnImajIleri.Clicked += OnIleriClicked;
            btnKoordinasyon.Clicked += OnKoordinasyonClicked;
            btnTeslimAl.Clicked += OnTeslimAlClicked;


            // Starting on page 0, the back button is off. Forward stays on unless there is exactly
            // one page, and ImajGetir recomputes both buttons after every page change.
            btnImajGeri.IsEnabled = false;
            if (PageCount == 1)
            {
                btnImajIleri.IsEnabled = false;
            }



            // Bottom bar order is detail, previous, page label, next, close; the Expand options
            // spread these across the full width.
            imageAlt = new StackLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.5),
                Children =
                 {
                     new StackLayout{
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions=LayoutOptions.StartAndExpand,
                        Children={btnEvrakBilgileri}
                    },
                     new StackLayout{
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions=LayoutOptions.StartAndExpand,
                        Children={btnImajGeri}
                    },
                      new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions=LayoutOptions.Center,
                                VerticalOptions=LayoutOptions.CenterAndExpand,
                                Children={indexLabel}
                            },
                      new StackLayout{
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions=LayoutOptions.EndAndExpand,
                        Children={btnImajIleri}
                    },
                      new StackLayout{
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions=LayoutOptions.EndAndExpand,
                        Children={backButton}
                    }
                 }
            };

            // WrapLayout moves the action buttons onto more rows when they do not fit on one.
            imageUst = new WrapLayout
            {
                Padding = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.5)
            };
            // If the document is waiting for coordination approval and the user has no
            // coordination right, the bar shows only the waiting notice. Otherwise each action
            // button is added only when its flag is exactly "True", in this fixed order.
            if (model.KoordinasyonOnayinda == "1" && evrakIslemleri.Koordinasyon == "False")
            {
                var lblKoordinasyon = new Label { Text = "Koordinasyon onayı bekleniyor", TextColor = Color.White, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center };
                imageUst.Children.Add(lblKoordinasyon);
            }
            else
            {
                if (evrakIslemleri.HavaleEt == "True")
                {
                    imageUst.Children.Add(btnHavaleEt);
                }
                if (evrakIslemleri.EvrakAl == "True")
                {
                    imageUst.Children.Add(btnTeslimAl);
                }
                if (evrakIslemleri.TakibeAl == "True")
                {
                    imageUst.Children.Add(btnTakipEt);
                }
                if (evrakIslemleri.ArsiveKaldir == "True")
                {
                    imageUst.Children.Add(btnArsiv);
                }
                if (evrakIslemleri.GeriGonder == "True")
                {
                    imageUst.Children.Add(btnIadeEt);
                }
                if (evrakIslemleri.YenidenBaslat == "True")
                {
                    imageUst.Children.Add(btnYenidenBaslat);
                }
                if (evrakIslemleri.Koordinasyon == "True")
                {
                    imageUst.Children.Add(btnKoordinasyon);
                }
            }

            // The image container fills the whole layout, using proportional bounds 0,0,1,1.
            AbsoluteLayout.SetLayoutFlags(imageContainer, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(imageContainer, new Rectangle(0, 0, 1, 1));
            absoluteLayout.Children.Add(imageContainer);

            // X and Y are proportional, so Y = 1 pins the bottom bar to the bottom edge; it takes
            // full width and an automatic height.
            AbsoluteLayout.SetLayoutFlags(imageAlt, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(imageAlt, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            absoluteLayout.Children.Add(imageAlt);

            // The top bar is pinned at Y = 0. It is added after the image and the bottom bar, so
            // it draws above them.
            AbsoluteLayout.SetLayoutFlags(imageUst, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(imageUst, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            absoluteLayout.Children.Add(imageUst);



            Content = absoluteLayout;

            // Top padding of 20 on iOS only, 0 elsewhere.
            Padding = new Thickness(0, Device.OnPlatform<int>(20, 0, 0), 0, 0);

            // Turns swipe paging on, since the first image is already in place.
            ResimYuklendiMi = true;
        }

        /// <summary>
        /// Shows a half-transparent activity indicator over the whole page. The overlay is created
        /// once and reused, so repeated or nested calls only restart the indicator and reset its
        /// opacity.
        /// </summary>
        private void LoadingGoster()
        {
            if (aIImajView == null)
            {
                aIImajView = new ActivityIndicator { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                lBgImajView = new StackLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                lBgImajView.Children.Add(aIImajView);
                AbsoluteLayout.SetLayoutFlags(lBgImajView, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(lBgImajView, new Rectangle(0, 0, 1, 1));
                absoluteLayout.Children.Add(lBgImajView);
            }
            aIImajView.IsRunning = true;
            lBgImajView.BackgroundColor = Color.Transparent;
            lBgImajView.Opacity = 0.5;
        }

        /// <summary>
        /// Hides the overlay by setting its opacity to 0 instead of removing it. LoadingGoster must
        /// have run at least once before, because this dereferences the overlay fields.
        /// </summary>
        private void LoadingGizle()
        {
            aIImajView.IsRunning = false;
            lBgImajView.Opacity = 0;
            lBgImajView.BackgroundColor = Color.Transparent;
        }

        //GERİ GÖNDER
        private async void OnGeriGonderClicked(object sender, EventArgs e)
        {
            // Asks for an explanation. Only the İade Et button goes on; İptal closes the popup and
            // sends nothing.
            EntryPopup popup = new EntryPopup("Açıklama", string.Empty, 0, new string[] { "İade Et", "İptal" });
            popup.PopupClosed += async (o, closedArgs) =>
            {
                if (closedArgs.Button == "İade Et")
                {
                    // The overlay spans the whole call, including the path where GeriGonder
                    // returns early with the empty-text warning.
                    LoadingGoster();
                    await GeriGonder(closedArgs.Text);
                    LoadingGizle();
                }
            };
            popup.Show();
        }
        /// <summary>
        /// An empty explanation only shows a warning, and no request is sent.
        /// </summary>
        private async Task GeriGonder(string aciklama)
        {
            if (string.IsNullOrEmpty(aciklama))
            {
                await DisplayAlert("EBYSNet", "Lütfen açıklama giriniz.", "Tamam");
                return;
            }

            try
            {
                LoadingGoster();
                // A reply of the literal text "null" counts as success; any other text counts as
                // failure.
                string postResult = await manager.GeriGonder(evrakModel.EvrakID, aciklama);
                LoadingGizle();

                // IsLogin is read after the call returns. When it is false, the reply is ignored
                // and the app's main page is replaced by a login page.
                if (App.IsLogin)
                {
                    if (postResult == "null")
                    {
                        // On success, the master page's detail is replaced by a fresh
                        // PageBelgelerim(0) and this stack pops to root, so the returned document
                        // no longer shows.
                        await DisplayAlert("Başarılı", "Belge iade edildi.", "Tamam");
                        ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(0)) { BarBackgroundColor = Color.FromHex("#2196F3"), BarTextColor = Color.White };
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        // On failure, the user is sent back to the previous page.
                        await DisplayAlert("Hata", "Belge iade edilemedi.", "Tamam");
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                }

            }
            catch (Exception ex)
            {
                // Every exception ends in the same server error message. The overlay is then
                // hidden by the popup handler that awaited this call.
                await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                return;
            }
        }

        //KOORDİNASYON
        private async Task KoordinasyonIsle(string aciklama, int tip)
        {
            // tip 1 approves and tip 2 rejects. Both need an explanation, and an empty one only
            // shows a warning.
            if (string.IsNullOrEmpty(aciklama))
            {
                await DisplayAlert("EBYSNet", "Lütfen açıklama giriniz.", "Tamam");
                return;
            }

            try
            {
                LoadingGoster();
                // tip is sent as its decimal text, "1" or "2".
                string postResult = await manager.KoordinasyonIsle(evrakModel.EvrakID, aciklama, tip.ToString());
                LoadingGizle();
                if (App.IsLogin)
                {
                    // A rejection follows the "null" success rule and then reloads list 5.
                    if (tip == 2)//redet
                    {
                        if (postResult == "null")
                        {
                            await DisplayAlert("Başarılı", "Belge koordinasyonu red ile tamamlandı.", "Tamam");
                            ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(5)) { BarBackgroundColor = Color.FromHex("#2196F3"), BarTextColor = Color.White };
                            await Navigation.PopToRootAsync();
                        }
                        else
                        {
                            await DisplayAlert("Hata", "Belge koordinasyonu yapılamadı!", "Tamam");
                            await Navigation.PopAsync();
                        }
                    }
                    else if (tip == 1)
                    {

                        // An approval gets JSON back instead: a null HataMesaji means success, and
                        // HavaleVeyaImza says where the document goes next. A literal "null" reply
                        // deserializes to null, so reading HataMesaji throws and ends in the catch
                        // with the server error message.
                        var onayModel = JsonConvert.DeserializeObject<EvrakHavaleIslemModel>(postResult);
                        if (onayModel.HataMesaji == null)
                        {
                            // "H" finishes here and returns to list 5. "I" opens PageHavaleEt so
                            // the document can be sent for signature. Any other value leaves the
                            // page as it is.
                            if (onayModel.HavaleVeyaImza == "H")//teslimata gider
                            {
                                await DisplayAlert("Başarılı", "Belge koordinasyonu onay ile tamamlandı.", "Tamam");
                                ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(5)) { BarBackgroundColor = Color.FromHex("#2196F3"), BarTextColor = Color.White };
                                await Navigation.PopToRootAsync();
                            }
                            else if (onayModel.HavaleVeyaImza == "I")//imzaya gider
                            {
                                // The new HavaleIslem carries only the document ID and button role
                                // "1". The parsed reply is passed as the last argument, with true
                                // as the fifth.
                                HavaleIslem havaleIslem = new HavaleIslem();
                                havaleIslem.HavaleEtButonuGorevi = "1";
                                havaleIslem.EvrakID = evrakModel.EvrakID;
                                await Navigation.PushAsync(new PageHavaleEt(this, havaleIslem, evrakModel.EvrakID, 1, true, onayModel));
                            }
                        }
                        else
                        {
                            // The text of a non-null HataMesaji is not shown; the user gets a
                            // fixed message and stays on this page.
                            await DisplayAlert("EBYSNet", "Belge koordinasyonu kaydedilemedi!", "Tamam");
                        }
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
                return;
            }
        }

        //BELGEYİ HAVALE ET
        private async void OnHavaleEtClicked(object sender, EventArgs e)
        {
            try
            {
                LoadingGoster();

                // Fetches the document's data before a transfer; the reply is read as JSON for a
                // HavaleIslem.
                string getResult = await manager.HavaleOncesiIslem(evrakModel.EvrakID);

                LoadingGizle();

                if (App.IsLogin)
                {
                    var o = JsonConvert.DeserializeObject<HavaleIslem>(getResult);

                    // A missing or empty EvrakID in the reply is treated as a server error, and no
                    // page opens.
                    if (o.EvrakID != null && o.EvrakID != string.Empty)
                    {
                        // PageHavaleEt gets this page, the parsed data, the list page's operation
                        // type, false and no approval model. This differs from the signature path
                        // in KoordinasyonIsle.
                        await Navigation.PushAsync(new PageHavaleEt(this, o, o.EvrakID, belgelerimPage.IslemTuru, false, null));
                    }
                    else
                    {
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                        return;
                    }
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                }
            }
            catch (Exception ex)
            {
                // Network errors and deserialization errors both end here with the same message.
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }

        }

        //TESLİM AL
        private async void OnTeslimAlClicked(object sender, EventArgs e)
        {
            // The confirmation and the whole call run in a delegate posted to the main thread, and
            // the click handler returns at once.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool result = await DisplayAlert("Teslim Al", "Belgeyi teslim almak istiyor musunuz?", "Evet", "Hayır");
                if (result)
                {
                    try
                    {
                        LoadingGoster();

                        // TeslimAl sends only the document ID, with no explanation.
                        string postResult = await manager.TeslimAl(evrakModel.EvrakID);

                        LoadingGizle();

                        if (App.IsLogin)
                        {
                            // Success reloads list 6 and pops to root. Otherwise the server's
                            // reply text itself is shown as the error.
                            if (postResult == "null")
                            {
                                await DisplayAlert("Başarılı", "Belge teslim alındı.", "Tamam");
                                ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(6)) { BarBackgroundColor = Color.FromHex("#2196F3"), BarTextColor = Color.White };
                                await Navigation.PopToRootAsync();
                            }
                            else
                            {
                                await DisplayAlert("HATA", postResult, "Tamam");
                            }
                        }
                        else
                        {
                            Application.Current.MainPage = new NavigationPage(new PageLogin());
                        }
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
                    }

                }
            });
        }

        //YENİDEN BAŞLAT
        private async void OnYenidenBaslatClicked(object sender, EventArgs e)
        {
            // Same popup flow as İade Et, confirmed with the Yeniden Başlat button.
            EntryPopup popup = new EntryPopup("Açıklama", string.Empty, 0, new string[] { "Yeniden Başlat", "İptal" });
            popup.PopupClosed += async (o, closedArgs) =>
            {
                if (closedArgs.Button == "Yeniden Başlat")
                {
                    LoadingGoster();
                    await YenidenBaslat(closedArgs.Text);
                    LoadingGizle();
                }
            };
            popup.Show();
        }

        /// <summary>
        /// Sends the restart request with an explanation. It follows the same empty check, "null"
        /// success rule and login fallback as GeriGonder, and on success it reloads list 0.
        /// </summary>
        private async Task YenidenBaslat(string aciklama)
        {
            if (string.IsNullOrEmpty(aciklama))
            {
                await DisplayAlert("Uyarı", "Lütfen açıklama giriniz.", "Tamam");
                return;
            }

            try
            {
                LoadingGoster();
                var postResult = await manager.YenidenBaslat(evrakModel.EvrakID, aciklama);
                LoadingGizle();

                if (App.IsLogin)
                {
                    if (postResult == "null")
                    {
                        await DisplayAlert("Başarılı", "Belge yeniden başlatıldı.", "Tamam");
                        ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(0)) { BarBackgroundColor = Color.FromHex("#2196F3"), BarTextColor = Color.White };
                        await Navigation.PopToRootAsync();
                    }
                    else
                    {
                        await DisplayAlert("Hata", "Belge yeniden başlatılamadı.", "Tamam");
                        // On failure, the user is sent back to the previous page, as in
                        // GeriGonder.
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Hata", "Sunucu Hatası", "Tamam");
            }
        }

        //TAKİP ET
        private async void OnTakipEtClicked(object sender, EventArgs e)
        {
            // Same main-thread confirmation pattern as OnTeslimAlClicked.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool result = await DisplayAlert("Takip", "Belgeyi takip etmek istiyor musunuz?", "Evet", "Hayır");
                if (result)
                {

                    try
                    {
                        LoadingGoster();

                        string postResult = await manager.TakipEt(evrakModel.EvrakID);

                        LoadingGizle();

                        if (App.IsLogin)
                        {
                            if (postResult == "null")
                            {
                                // On success, the Takip button is hidden so the same document
                                // cannot be followed again from this page, and the page stays
                                // open.
                                btnTakipEt.IsVisible = false;
                                await DisplayAlert("Başarılı", "Belge takibe alındı.", "Tamam");
                            }
                            else
                            {
                                await DisplayAlert("HATA", postResult, "Tamam");
                            }
                        }
                        else
                        {
                            Application.Current.MainPage = new NavigationPage(new PageLogin());
                        }
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
                    }

                }
            });
        }

        //KOORDİNASYON İŞLE
        private async void OnKoordinasyonClicked(object sender, EventArgs e)
        {
            // The popup's buttons map to the two coordination outcomes: Onayla to tip 1 and Reddet
            // to tip 2. Any other button value does nothing.
            EntryPopup popup = new EntryPopup("Açıklama", string.Empty, 0, new string[] { "Reddet", "Onayla" });
            popup.PopupClosed += async (o, closedArgs) =>
            {
                if (closedArgs.Button == "Onayla")
                {
                    LoadingGoster();
                    await KoordinasyonIsle(closedArgs.Text, 1);
                    LoadingGizle();
                }
                else if (closedArgs.Button == "Reddet")
                {
                    LoadingGoster();
                    await KoordinasyonIsle(closedArgs.Text, 2);
                    LoadingGizle();
                }
            };
            popup.Show();
        }

        //ARŞİV İŞLE
        private async void OnArsivClicked(object sender, EventArgs e)
        {
            // The archive page receives this page and the document ID.
            await Navigation.PushAsync(new PageArsiv(this, evrakModel.EvrakID));
        }

        //GERİ
        private async void OnGeriClicked(object sender, EventArgs e)
        {
            // Going back is ignored at page 0.
            if (PageIndex > 0)
            {
                ResimYuklendiMi = false;
                PageIndex--;
                // ImajGetir is async void and is not awaited, so the label below changes at once
                // while the image is still loading.
                ImajGetir(evrakModel.Thumblar[PageIndex].ID);
                indexLabel.Text = PageIndex + 1 + " / " + PageCount;
            }
        }

        //İLERİ
        private async void OnIleriClicked(object sender, EventArgs e)
        {
            // Going forward stops at the last page, PageCount - 1.
            if (PageIndex + 1 < PageCount)
            {
                ResimYuklendiMi = false;
                PageIndex++;
                ImajGetir(evrakModel.Thumblar[PageIndex].ID);
                indexLabel.Text = PageIndex + 1 + " / " + PageCount;
            }
        }

        /// <summary>
        /// On the first size allocation and on each later size change, layout is forced so the
        /// image takes its new size. The unscaled size, the page size, the offsets and the scale
        /// are then re-read from the image, so the next gesture starts from its actual state.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (ScreenWidth != width || ScreenHeight != height)
            {
                absoluteLayout.ForceLayout();
                originalWidth = imageContainer.Content.Width / imageContainer.Content.Scale;
                originalHeight = imageContainer.Content.Height / imageContainer.Content.Scale;
                ScreenWidth = width;
                ScreenHeight = height;

                xOffset = imageContainer.Content.TranslationX;
                yOffset = imageContainer.Content.TranslationY;
                currentScale = imageContainer.Content.Scale;
            }
        }

        private void OnTapped(object sender, EventArgs e)
        {
            ShowEverything = !ShowEverything;
        }

        /// <summary>
        /// A pan either moves the zoomed image or, at scale 1, counts as a page swipe.
        /// </summary>
        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            var content = (ContentView)sender;
            // The image moves only when it is zoomed in and no pinch is running; at scale 1, or
            // during a pinch, the gesture is handled as a swipe instead.
            if ((currentScale == 1 || ZoomYapiliyorMu) == false)
            {
                switch (e.StatusType)
                {
                    case GestureStatus.Started:
                        LastX = (1 - content.Content.AnchorX) * Width;
                        LastY = (1 - content.Content.AnchorY) * Height;
                        break;
                    case GestureStatus.Running:
                        // Translation is the saved offset plus the pan total, kept between 0 and
                        // -(Width·scale − Width), using the page size. Example: Width 400 at scale
                        // 2 allows -400 to 0, so an xOffset of -100 plus a TotalX of -350 is
                        // clamped to -400.
                        content.Content.TranslationX = Math.Max(Math.Min(0, xOffset + e.TotalX), -Math.Abs(Width * currentScale - Width));
                        content.Content.TranslationY = Math.Max(Math.Min(0, yOffset + e.TotalY), -Math.Abs(Height * currentScale - Height));
                        break;
                    case GestureStatus.Completed:
                        // The final translation is saved so the next pan or pinch starts from it.
                        xOffset = content.Content.TranslationX;
                        yOffset = content.Content.TranslationY;
                        break;
                }
            }
            else
            {
                // Swipe paging: more than 150 units to the left goes forward and more than 150 to
                // the right goes back, each only within range and only while no fetch is pending.
                if (ResimYuklendiMi == true)
                {
                    if (e.TotalX < -150 && PageIndex + 1 < PageCount)
                    {
                        ResimYuklendiMi = false;
                        PageIndex++;
                        ImajGetir(evrakModel.Thumblar[PageIndex].ID);
                    }

                    if (e.TotalX > 150 && PageIndex > 0)
                    {
                        ResimYuklendiMi = false;
                        PageIndex--;
                        ImajGetir(evrakModel.Thumblar[PageIndex].ID);
                    }
                    // The label is rewritten on every pan update, whether or not the page changed.
                    indexLabel.Text = PageIndex + 1 + " / " + PageCount;
                }
            }

        }

        /// <summary>
        /// Zooms around the pinch point. The anchor is the top-left corner, the scale builds up in
        /// currentScale, and the translation keeps the pinch origin near the same place while the
        /// image still covers its area.
        /// </summary>
        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            var content = (ContentView)sender;

            if (e.Status == GestureStatus.Started)
            {
                ZoomYapiliyorMu = true;
                // With the anchor at the top-left, scaling grows right and down, and all placement
                // is done through translation.
                startScale = content.Content.Scale;
                content.Content.AnchorX = 0;
                content.Content.AnchorY = 0;
            }

            if (e.Status == GestureStatus.Running)
            {
                // Calculate the scale factor to be applied.
                currentScale += (e.Scale - 1) * startScale;

                // Each update adds the step change e.Scale − 1, weighted by startScale, and then
                // floors the result at 1. For example, startScale 1 and e.Scale 1.1 add 0.1, and
                // zooming out below 1 snaps back to 1.
                currentScale = Math.Max(1, currentScale);

                // The pinch origin is given as a proportion of the image. These lines turn it into
                // a fraction of the image at the starting scale, corrected for the image's
                // position and saved offset on the page.
                double renderedX = (content.Content.X + xOffset) / ScreenWidth;
                double deltaX = ScreenWidth / (content.Content.Width * startScale);
                double originX = (e.ScaleOrigin.X - renderedX) * deltaX;

                double renderedY = (content.Content.Y + yOffset) / ScreenHeight;
                double deltaY = ScreenHeight / (content.Content.Height * startScale);
                double originY = (e.ScaleOrigin.Y - renderedY) * deltaY;

                // Translation is rebuilt from the pinch-start offset using the total scale change
                // so far. Example: page and image both 400 wide, xOffset 0, startScale 1 and
                // origin X 0.5 give originX 0.5; at currentScale 1.1, targetX is 0 − 200·0.1 =
                // −20.
                double targetX = xOffset - (originX * content.Content.Width) * (currentScale - startScale);
                double targetY = yOffset - (originY * content.Content.Height) * (currentScale - startScale);

                // The clamp stops the scaled image's right and bottom edges from moving inside the
                // container. At scale 1.1 and width 400 the X range is −40 to 0, so −20 is kept.
                content.Content.TranslationX = DoubleExtensions.Clamp(targetX, -content.Content.Width * (currentScale - 1), 0);
                content.Content.TranslationY = DoubleExtensions.Clamp(targetY, -content.Content.Height * (currentScale - 1), 0);
                content.Content.Scale = currentScale;
            }

            if (e.Status == GestureStatus.Completed)
            {
                // Store the translation delta's of the wrapped image.
                ZoomYapiliyorMu = false;
                // Until this point, every pinch update has worked from the offsets saved when the
                // pinch started.
                xOffset = content.Content.TranslationX;
                yOffset = content.Content.TranslationY;
            }
        }

        /// <summary>
        /// Loads a page image by thumbnail ID. It sets the paging buttons for the current
        /// PageIndex, fetches the base64 image, drops replies for a page that is no longer current,
        /// and replaces the picture. Callers change PageIndex and clear ResimYuklendiMi before
        /// calling it.
        /// </summary>
        public async void ImajGetir(string BelgeID)
        {
            try
            {
                LoadingGoster();
                // Button states depend only on PageIndex. They are set before the await, so they
                // already match the page being loaded.
                if (PageIndex > 0)
                {
                    btnImajGeri.IsEnabled = true;
                }
                else
                {
                    btnImajGeri.IsEnabled = false;
                }

                if (PageIndex + 1 < PageCount)
                {
                    btnImajIleri.IsEnabled = true;
                }
                else
                {
                    btnImajIleri.IsEnabled = false;
                }



                string getResult = await manager.BelgeImajGetir(BelgeID);

                // A reply for a page that is no longer the current one is dropped; the current
                // page's own fetch shows its image.
                if (BelgeID != evrakModel.Thumblar[PageIndex].ID)
                    return;

                // Swipe paging is turned back on once the current page's reply arrives, whether or
                // not it holds an image.
                ResimYuklendiMi = true;

                LoadingGizle();

                if (App.IsLogin)
                {
                    // A null or empty reply means there is no image: the previous picture stays
                    // and a server error is shown.
                    if ((getResult != null) && (getResult != string.Empty))
                    {
                        // Invalid base64 throws here, and the catch below handles it.
                        byte[] ImageFotoBase64 = Convert.FromBase64String(getResult);
                        // Zoom and translation are not reset, so the new page appears at the
                        // current zoom and position.
                        image.Source = ImageSource.FromStream(() => new MemoryStream(ImageFotoBase64));
                    }
                    else
                    {
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                        return;
                    }
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                }
            }
            catch (Exception ex)
            {
                // On failure, the flag is set back and the overlay hidden so that paging and the
                // page can still be used.
                ResimYuklendiMi = true;
                LoadingGizle();
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }

        private async void Back(object sender, EventArgs e) => await Navigation.PopModalAsync();

        T Clamp<T>(T value, T minimum, T maximum) where T : IComparable
        {
            if (value.CompareTo(minimum) < 0)
                return minimum;
            else if (value.CompareTo(maximum) > 0)
                return maximum;
            else
                return value;
        }
    }
}
