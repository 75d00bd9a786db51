/*
 * Lets the user build a list of destinations for document evrakID, submit it through
 * ServiceManager.HavaleEt, and then either finish or continue into signing. The constructor reads
 * havaleIslem to fill two lists. hazirHavaleYerleri holds the tappable ready choices, and
 * havaleModel.HavaleYerleri holds the chosen destinations shown in lsvSeciliKullaniciBirim. Every
 * path that adds a chosen destination first asks SeciliKontrolEt, which rejects IDs already chosen
 * or already holding the document, and SeciliListeYenile redisplays the list after changes. With
 * HavaleEtButonuGorevi "0" the toolbar submits through OnHavaleEt; with "1" it offers
 * OnIosMobilImza and, on Android, OnHavaleEt, both ending in EImzala or PageEImza.
 */
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EbysNetMobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageHavaleEt : ContentPage
	{
        private readonly ServiceManager manager = new ServiceManager();
		/// <summary>
		/// Input read throughout the page: its destination rows, suggestions, the IDs already
		/// holding the document, IsAkisID, KullaniciTipi and the button mode.
		/// </summary>
		private HavaleIslem havaleIslem;
		/// <summary>
		/// Payload sent to HavaleEt; its HavaleYerleri is the chosen-destination list that the
		/// selected ListView shows and that SeciliKontrolEt checks for duplicates.
		/// </summary>
		private HavaleModel havaleModel;
		/// <summary>
		/// Choices shown in lsvHazirKullaniciBirim; tapping one adds that same object to
		/// havaleModel.HavaleYerleri.
		/// </summary>
		private List<HavaleYeri> hazirHavaleYerleri;
		private string evrakID;
        private PageImajView pageImajView;
        /// <summary>
        /// Passed on to PageBelgelerim and PageEImza once a submission goes through.
        /// </summary>
        int IslemTuru;
        /// <summary>
        /// When true, the constructor builds no destination lists, and both submit actions go
        /// straight to signing with koordinasyonModel instead of calling HavaleEt.
        /// </summary>
        bool koordinasyonmu;
        EvrakHavaleIslemModel koordinasyonModel;

        public PageHavaleEt(PageImajView _page, HavaleIslem _havaleIslem, string _evrakID, int _IslemTuru, bool _koordinasyonmu = false, EvrakHavaleIslemModel _koordinasyonModel = null)
		{
			InitializeComponent();
            IslemTuru = _IslemTuru;
            koordinasyonmu = _koordinasyonmu;
            koordinasyonModel = _koordinasyonModel;
            // Hides the loading overlay at start; it has to come after InitializeComponent because
            // it touches controls declared in XAML.
            LoadingGizle();
			havaleIslem = _havaleIslem;
			havaleModel = new HavaleModel();
			havaleModel.HavaleYerleri = new List<HavaleYeri>();
			hazirHavaleYerleri = new List<HavaleYeri>();
            pageImajView = _page;
            NavigationPage.SetBackButtonTitle(this, "");

            evrakID = _evrakID;
			havaleModel.EvrakID = _evrakID;

            // The mode string decides the toolbar and how much of the constructor runs: "0" builds
            // the ready lists, while "1" first preselects destinations and may return early.
            havaleModel.HavaleEtButonuGorevi = havaleIslem.HavaleEtButonuGorevi;

            havaleModel.KoordinasyonAciklama = "";
            havaleModel.KoordinasyonDurumu = "";
            havaleModel.KoordinasyonEkAdi = "";

            // The Koordinasyon fields and Serh get fixed starting values here, and nothing else on
            // this page changes them before submission.
            havaleModel.Serh = "0";

			if (havaleIslem.HavaleEtButonuGorevi == "0")
			{	
				Title = "Havale";
				ToolbarItems.Add(new ToolbarItem("Havale Et", "ic_send_white_24dp.png", async () =>
				{
					OnHavaleEt();
				}));
			}

            if (havaleIslem.HavaleEtButonuGorevi == "1") {
				Title = "Paraf/İmza";

                // In mode "1", iOS gets only the mobile-signature action, while Android gets both
                // that action and the OnHavaleEt path that ends in EImzala.
                if (Device.OS == TargetPlatform.iOS) { ToolbarItems.Add(new ToolbarItem("Mobil İmza İle Parafla/İmzala", "ic_sim_card_white_24dp.png", async () => { OnIosMobilImza(); })); }
                else if (Device.OS == TargetPlatform.Android) {
                    ToolbarItems.Add(new ToolbarItem("Mobil İmza İle Parafla/İmzala", "ic_sim_card_white_24dp.png", async () => { OnIosMobilImza(); }));
                    ToolbarItems.Add(new ToolbarItem("Elektronik İmza İle Parafla/İmzala", "ic_vpn_key_white_24dp.png", async () => { OnHavaleEt(); }));
                }


                // In coordination mode search is disabled and the constructor returns before the
                // ready list is bound, so lsvHazirKullaniciBirim gets no ItemsSource.
                if (koordinasyonmu) {
                    btnAra.IsEnabled = false;
                    return;
                } else {
                    // Preselects each row whose Secili is "True" and whose Zimmette is not "True",
                    // skipping any ID that SeciliKontrolEt rejects; the list is rebound after each
                    // addition.
                    foreach (var item in _havaleIslem.HavaleBirimKullanicilar)
                    {
                        if (item.Secili == "True" && item.Zimmette != "True")
                        {
                            HavaleYeri havaleYeri = new HavaleYeri();
                            havaleYeri.CevapTarihi = "";
                            havaleYeri.GeregiBilgi = "";
                            // A row with an empty KullaniciID becomes a unit (type "B", keyed by
                            // BirimID); any other row becomes a user (type "K", keyed by
                            // KullaniciProfilID). A row whose BirimAdi is "" is labelled "     > "
                            // plus GorunenText; for example, a unit row with BirimAdi "X" reads
                            // "X", while a user row reads as an indented entry.
                            havaleYeri.ID = item.KullaniciID == "" ? item.BirimID : item.KullaniciProfilID;
                            havaleYeri.HavaleTipi = item.KullaniciID == "" ? "B" : "K";
                            havaleYeri.IsAkisIslemId = item.IsAkisIslemId;
                            havaleYeri.KullaniciBirimAdi = item.BirimAdi == "" ? "     > " + item.GorunenText : item.BirimAdi;
                            havaleYeri.OzelNot = "";
                            if (SeciliKontrolEt(havaleYeri.ID) == "")
                            {
                                havaleModel.HavaleYerleri.Add(havaleYeri);
                                SeciliListeYenile();
                            }
                        }
                    }

                    // A positive IsAkisID disables search but lets the ready list be built below;
                    // zero or a negative value ends the constructor here, leaving only the
                    // preselected destinations. For example, "12" continues and "-1" returns.
                    if (Convert.ToDecimal(havaleIslem.IsAkisID) > 0) {
                        btnAra.IsEnabled = false;
                    } else {
                        return;
                    }
                }
            }

            // Every destination row, selected or not, is offered as a ready choice, using the same
            // B/K rule as above.
            foreach (var item in _havaleIslem.HavaleBirimKullanicilar)
            {
				HavaleYeri havaleYeri = new HavaleYeri();
				havaleYeri.CevapTarihi = "";
				havaleYeri.GeregiBilgi = "";
				havaleYeri.ID = item.KullaniciID == "" ? item.BirimID : item.KullaniciProfilID;
				havaleYeri.HavaleTipi = item.KullaniciID == "" ? "B" : "K";
				havaleYeri.IsAkisIslemId = item.IsAkisIslemId;
				havaleYeri.KullaniciBirimAdi = item.BirimAdi == "" ? "     > " + item.GorunenText : item.BirimAdi;
				havaleYeri.OzelNot = "";
				hazirHavaleYerleri.Add(havaleYeri);
            }

            // Suggestions are offered as well, with " (Öneri)" appended so they can be told apart
            // from ordinary rows.
            foreach (var item in _havaleIslem.HavaleOnerileri)
            {
                HavaleYeri havaleYeri = new HavaleYeri();
                havaleYeri.CevapTarihi = "";
                havaleYeri.GeregiBilgi = "";
                havaleYeri.ID = item.KullaniciID == "" ? item.BirimID : item.KullaniciProfilID;
                havaleYeri.HavaleTipi = item.KullaniciID == "" ? "B" : "K";
                havaleYeri.IsAkisIslemId = item.IsAkisIslemId;
                havaleYeri.KullaniciBirimAdi = (item.BirimAdi == "" ? "     > " + item.GorunenText : item.BirimAdi) + " (Öneri)";
                havaleYeri.OzelNot = "";
                hazirHavaleYerleri.Add(havaleYeri);
            }

            // Suggestions with an empty BirimAdi are also preselected, as separate objects
            // labelled with GorunenText alone rather than the suffixed ready-list label; IDs that
            // are already present are skipped.
            foreach (var item in _havaleIslem.HavaleOnerileri)
            {
                HavaleYeri havaleYeri = new HavaleYeri();
                havaleYeri.CevapTarihi = "";
                havaleYeri.GeregiBilgi = "";
                havaleYeri.ID = item.KullaniciID == "" ? item.BirimID : item.KullaniciProfilID;
                havaleYeri.HavaleTipi = item.KullaniciID == "" ? "B" : "K";
                havaleYeri.IsAkisIslemId = item.IsAkisIslemId;
                havaleYeri.KullaniciBirimAdi = item.GorunenText;
                havaleYeri.OzelNot = "";
                if (SeciliKontrolEt(havaleYeri.ID) == "" && item.BirimAdi == "")
                {
                    havaleModel.HavaleYerleri.Add(havaleYeri);
                }
            }

            // One rebind shows the suggestions preselected just above, which are added without
            // refreshing one by one.
            SeciliListeYenile();
			lsvHazirKullaniciBirim.ItemsSource = hazirHavaleYerleri;
        }

        private async void Back(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Searches only when the entry holds text, and lower-cases that text before sending it.
        /// </summary>
        async void onSearchClick(object sender, EventArgs e)
        {
            if (entKullanici.Text != null && entKullanici.Text != ""
                    && entKullanici.Text != string.Empty)
            {
                SearchKullanici(entKullanici.Text.ToLower());
            }
        }

        public async void SearchKullanici(string text)
		{
            // In mode "1", only KullaniciTipi "5" or "6" may search; any other type gets a warning
            // and no request is sent.
            if (havaleIslem.HavaleEtButonuGorevi == "1" && havaleIslem.KullaniciTipi != "5" && havaleIslem.KullaniciTipi != "6")
            {
                await DisplayAlert("Uyarı", "Sayı almamış belgeyi sadece tanımlanmış kullanıcılara havale edebilirsiniz!", "Tamam");
                return;
            }

			try
			{
				// The pull-to-refresh spinner shows while VekaletKullaniciAra runs. App.IsLogin is
				// read only after the reply arrives, and when it is false the app root is replaced
				// by the login page.
				lsvKullanici.IsPullToRefreshEnabled = true;
				lsvKullanici.IsRefreshing = true;
                var response = await manager.VekaletKullaniciAra(text);
                if (App.IsLogin)
                {
                    KullaniciListesi result = JsonConvert.DeserializeObject<KullaniciListesi>(response);

                    // A reply without a Kullanicilar list counts as a server error, and any
                    // earlier results stay bound.
                    if (result.Kullanicilar != null)
                    {
                        lsvKullanici.ItemsSource = result.Kullanicilar;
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
			catch(Exception ex)
			{
                // A failure in either the call or the deserialization stops the spinner and shows
                // a generic alert.
                lsvKullanici.IsRefreshing = false;
				await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
			}
		}

		async void onSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem below fires this handler again with null, which this check
			// ignores; the clearing lets the same row be tapped again.
			if (e.SelectedItem == null)
				return;
			var item = (Kullanici)e.SelectedItem;
			ListView listView = (ListView)sender;
			listView.SelectedItem = null;

			HavaleYeri havaleYeri = new HavaleYeri();
            havaleYeri.CevapTarihi = "";
            havaleYeri.GeregiBilgi = "";
            havaleYeri.ID = item.KullaniciProfilID;
			havaleYeri.HavaleTipi = "K";
            // A searched user is always type "K" with IsAkisIslemId "-1", unlike list rows, which
            // carry their own value.
            havaleYeri.IsAkisIslemId = "-1";
			havaleYeri.KullaniciBirimAdi = item.AdiSoyadi;
            havaleYeri.OzelNot = "";

			// An empty result means the ID may be added; otherwise the text is the reason shown to
			// the user.
			var sonuc = SeciliKontrolEt(havaleYeri.ID);
			if (sonuc == "")
			{
				havaleModel.HavaleYerleri.Add(havaleYeri);
				SeciliListeYenile();
			}
			else {
				await DisplayAlert("Uyarı", sonuc, "Tamam");
			}
		}

		async void onSelectedHazir(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
				return;
			var item = (HavaleYeri)e.SelectedItem;
			ListView listView = (ListView)sender;
			listView.SelectedItem = null;

			var sonuc = SeciliKontrolEt(item.ID);
			if (sonuc == "")
			{
				// A chosen unit is first looked up through KullaniciGetirBirimIDIle. If a user
				// comes back, the same ready-list object is rewritten in place as that user (type
				// "K", the user's profile ID, an indented name) and then added, so the entry in
				// hazirHavaleYerleri changes too. If no user comes back, the unit itself is added.
				if (item.HavaleTipi == "B")
				{
					Kullanici kullanici;
					try
					{
						var birimInKullanicisi = await manager.KullaniciGetirBirimIDIle(item.ID);
						kullanici = JsonConvert.DeserializeObject<Kullanici>(birimInKullanicisi);
					}
					catch (Exception ex)
					{
						await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
						return;
					}
					if (kullanici != null)
					{
						// The resolved user is checked on its own, because the unit ID passing the
						// first check says nothing about the user's profile ID.
						var _sonuc = SeciliKontrolEt(kullanici.KullaniciProfilID);
						if (_sonuc == "")
						{
							item.HavaleTipi = "K";
							item.ID = kullanici.KullaniciProfilID;
							item.KullaniciBirimAdi = "     > " + kullanici.AdiSoyadi;
							havaleModel.HavaleYerleri.Add(item);
							SeciliListeYenile();
						}
						else
						{
							await DisplayAlert("Uyarı", _sonuc, "Tamam");
						}
					}
					else {
						havaleModel.HavaleYerleri.Add(item);
						SeciliListeYenile();
					}
				}
				else
				{
					havaleModel.HavaleYerleri.Add(item);
					SeciliListeYenile();
				}
			}
			else {
				await DisplayAlert("Uyarı", sonuc, "Tamam");
			}
		}

		async void onSelectedSecili(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
				return;

            // In mode "1" with a negative IsAkisID, the last remaining destination cannot be
            // removed; the return comes before the selection is cleared, so that row stays
            // highlighted.
            if (havaleIslem.HavaleEtButonuGorevi == "1" && havaleModel.HavaleYerleri.Count ==1 && Convert.ToDecimal(havaleIslem.IsAkisID) < 0) {
                return;
            }

			var item = (HavaleYeri)e.SelectedItem;
			ListView listView = (ListView)sender;
			listView.SelectedItem = null;

			// Remove matches by reference, which works because the ListView hands back the same
			// object that is stored in HavaleYerleri.
			havaleModel.HavaleYerleri.Remove(item);
			SeciliListeYenile();
		}

		public void SeciliListeYenile()
		{
			// A plain List raises no change events, so the ListView is detached and then
			// reattached to pick up additions and removals.
			lsvSeciliKullaniciBirim.ItemsSource = null;
			lsvSeciliKullaniciBirim.IsRefreshing = true;
			lsvSeciliKullaniciBirim.ItemsSource = havaleModel.HavaleYerleri;
			lsvSeciliKullaniciBirim.IsRefreshing = false;
		}

		/// <summary>
		/// Returns "" when the ID may be added and a message otherwise. The checks run in order:
		/// already chosen (the message names user or unit from the existing entry's type), then
		/// listed in ZimmettekiKullanicilar, then in ZimmettekiBirimler, and the first match wins.
		/// Only the ID is compared, so a user and a unit with the same ID string collide.
		/// </summary>
		private string SeciliKontrolEt(string id)
		{
			string sonuc = "";

            if (havaleModel.HavaleYerleri != null) {
                foreach (var item in havaleModel.HavaleYerleri)
                {
                    if (item.ID == id)
                    {
                        sonuc = "Bu " + (item.HavaleTipi == "K" ? "kullanıcı" : "birim") + " listede zaten var!";
                        return sonuc;
                    }
                }
            }

            if (havaleIslem.ZimmettekiKullanicilar != null) { 
                for (int i = 0; i < havaleIslem.ZimmettekiKullanicilar.Count; i++)
                {
                    if (havaleIslem.ZimmettekiKullanicilar[i] == id)
                    {
                        sonuc = "Kullanıcıda bu belge mevcut olduğu için, bu kullanıcıyı ekleyemezsiniz!";
                        return sonuc;
                    }
                }
            }

            if (havaleIslem.ZimmettekiBirimler != null) { 
                for (int i = 0; i < havaleIslem.ZimmettekiBirimler.Count; i++)
                {
                    if (havaleIslem.ZimmettekiBirimler[i] == id)
                    {
                        sonuc = "Birimde bu belge mevcut olduğu için, bu birimi ekleyemezsiniz!";
                        return sonuc;
                    }
                }
            }

			return sonuc;
		}
        
        async void OnHavaleEt()
		{
            // Coordination mode skips the submission and starts signing with koordinasyonModel.
            if (koordinasyonmu) {
                EImzala(koordinasyonModel);
            } else {
                if (havaleModel.HavaleYerleri == null || havaleModel.HavaleYerleri.Count() < 1) {
                    await DisplayAlert("Uyarı", "Havale edecek yer seçmeden havale işlemi yapamazsınız!", "Tamam");
                } else {
                    // GenelNot is copied from the entry only at submission time.
                    havaleModel.GenelNot = entGenelNot.Text;
                    try {
                        LoadingGoster();
                        var response = await manager.HavaleEt(havaleModel);
                        if (App.IsLogin) {
                            EvrakHavaleIslemModel sonuc = JsonConvert.DeserializeObject<EvrakHavaleIslemModel>(response);
                            // The reply decides the next step. "H" finishes by replacing the
                            // detail page with PageBelgelerim for IslemTuru and popping to root.
                            // "I" passes the reply to EImzala and leaves the overlay up until
                            // EImzala hides it. Any other value is a server error.
                            if (sonuc.HavaleVeyaImza == "H") {
                                LoadingGizle();
                                await DisplayAlert("Başarılı", "Belge havale edildi.", "Tamam");
                                ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(IslemTuru)) {
                                    BarBackgroundColor = Color.FromHex("#2196F3"),
                                    BarTextColor       = Color.White,
                                };
                                await Navigation.PopToRootAsync();
                            } else if (sonuc.HavaleVeyaImza == "I") {
                                    EImzala(sonuc);
                            } else {
                                LoadingGizle();
                                await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                            }
                        } else {
                            LoadingGizle();
                            Application.Current.MainPage = new NavigationPage(new PageLogin());
                        }
                    } catch (Exception ex) {
                        LoadingGizle();
                        await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");   
                    }
                }
			}
		}

        /// <summary>
        /// Fetches the signing content from EImzaUrl2 and hides the overlay. It then passes that
        /// content, the user's phone number, the timestamp settings, the SID and a callback address
        /// built from App.IpAdres to the platform ILocalize service, which returns a list of
        /// strings.
        /// </summary>
        async void EImzala(EvrakHavaleIslemModel sonuc) {
            string islemResult;
            try {
                islemResult = await manager.EImzaDosyaIcerikleriGetir(sonuc.EImzaUrl2);
            } catch (Exception ex) {
                LoadingGizle();
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
                return;
            }
            LoadingGizle();
            // Stays null when the signing app call throws, so after the warning the steps below
            // are skipped.
            List<string> eimzasonuc = null;
            try {
                eimzasonuc = await DependencyService.Get<ILocalize>().ImzaUygulamasiAc(islemResult, App.KullaniciGirisModel.kullanici.TelefonNo2, App.KullaniciGirisModel.kullanici.ZamanDamgasiSunucusu, App.KullaniciGirisModel.kullanici.ZamanDamgasiKullanicisi, App.KullaniciGirisModel.kullanici.ZamanDamgasiSifre, App.IpAdres + "/api/Mobil/MBYSIslem/?", App.KullaniciGirisModel.kullanici.SID);
            } catch(Exception ex) {
                await DisplayAlert("Uyarı", "E-imza uygulamasının kurulu olduğundan emin olunuz!", "Tamam");
            }
            // An empty result, or a first element other than the two handled codes, leaves the
            // page as it is.
            if (eimzasonuc != null) {
                if (eimzasonuc.Count > 0) {
                    // "1" means the signature in element 1 still has to be saved on the server.
                    // "2" with "OK" means it was already stored. Either way the menu shows the
                    // documents page again, or login comes back if the session was lost.
                    if (eimzasonuc[0] == "1") {
                        // The save call's reply is not read; App.IsLogin alone decides whether the
                        // documents page or the login page comes next.
                        await manager.EImzaKaydet(eimzasonuc[1]);
                        if (App.IsLogin) {
                            ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(IslemTuru)) { BarBackgroundColor = Color.FromHex("#2196F3"), BarTextColor = Color.White };
                        } else {
                            Application.Current.MainPage = new NavigationPage(new PageLogin());
                        }
                    } else if (eimzasonuc[0] == "2" && eimzasonuc[1] == "OK") { 
                        if (App.IsLogin) {
                            ((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(IslemTuru)) { BarBackgroundColor = Color.FromHex("#2196F3"), BarTextColor = Color.White };
                        } else {
                            Application.Current.MainPage = new NavigationPage(new PageLogin());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike OnHavaleEt, this method does not inspect the HavaleEt reply; it passes the reply
        /// straight to PageEImza along with this page and IslemTuru. Coordination mode skips the
        /// request and passes koordinasyonModel with 5 as the last argument.
        /// </summary>
        private async void OnIosMobilImza()
        {
            if (koordinasyonmu)
            {
                await Navigation.PushAsync(new PageEImza(pageImajView, this, koordinasyonModel, 5));
            }
            else
            {
                if (havaleModel.HavaleYerleri == null || havaleModel.HavaleYerleri.Count() < 1)
                {
                    await DisplayAlert("Uyarı", "Havale edecek yer seçmeden havale işlemi yapamazsınız!", "Tamam");
                }
                else
                {
                    LoadingGoster();
                    havaleModel.GenelNot = entGenelNot.Text;
                    try
                    {
                        var response = await manager.HavaleEt(havaleModel);
                        LoadingGizle();
                        if (App.IsLogin)
                        {
                            EvrakHavaleIslemModel sonuc = JsonConvert.DeserializeObject<EvrakHavaleIslemModel>(response);
                            await Navigation.PushAsync(new PageEImza(pageImajView, this, sonuc, IslemTuru));
                        }
                        else
                        {
                            LoadingGizle();
                            Application.Current.MainPage = new NavigationPage(new PageLogin());
                        }
                    }
                    catch (Exception ex)
                    {
                        LoadingGizle();
                        await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
                    }
                }
            }
		}

        /// <summary>
        /// Shows the spinner over a black layer at half opacity; LoadingGizle undoes both, so the
        /// layer no longer dims the page.
        /// </summary>
        void LoadingGoster()
        {
            actIndicator2.IsRunning = true;
            loadingBg.BackgroundColor = Color.Black;
			loadingBg.Opacity = 0.5;
        }

        void LoadingGizle()
        {
            actIndicator2.IsRunning = false;
			loadingBg.Opacity = 0;
			loadingBg.BackgroundColor = Color.Transparent;
        }
    }
}
