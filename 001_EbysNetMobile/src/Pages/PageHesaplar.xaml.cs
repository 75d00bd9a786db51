/*
 * Lists the accounts held in App.KullaniciGirisModel.aktifKullaniciHesaplar and lets the user
 * switch to one after confirming. A successful switch through AlternatifProfileGec replaces the
 * whole login model. VekaletVerilmisMi then either rebuilds the master page's documents view and
 * menu at once, or, when VerilenVekaletID is set, first asks whether to call VekaletGeriAl.
 * Failures surface only as alerts, and the current pages stay in place.
 */
using System;
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EbysNetMobile.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageHesaplar : ContentPage
	{
        private readonly ServiceManager manager = new ServiceManager();

		public PageHesaplar()
		{
			InitializeComponent();
			Icon = "ic_people_outline_white_24dp_2.png";
			HesaplariListele();
		}

		/// <summary>
		/// Rebinds the in-memory account list without sending any request, so pulling to refresh
		/// only redisplays the same list.
		/// </summary>
		public void HesaplariListele()
		{
			lsvHesaplar.IsPullToRefreshEnabled = true;
			lsvHesaplar.IsRefreshing = true;
			lsvHesaplar.ItemsSource = App.KullaniciGirisModel.aktifKullaniciHesaplar;
			lsvHesaplar.IsRefreshing = false;
		}

		async void onSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
				return;

			var item = (AktifKullaniciProfil)e.SelectedItem;
			// The dialog and the switch are queued onto the main thread, so the selection below is
			// cleared before the user answers.
			Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("Hesap Değiştirme", item.Adi + " " + item.Soyadi + " hesabına geçmek istiyor musunuz?", "Evet", "Hayır"))
                {
                    try
                    {
                        // The trailing "0" is passed as it stands. The returned login model
                        // replaces the whole App.KullaniciGirisModel, but only when it has a user.
                        var response = await manager.AlternatifProfileGec(item.ID, item.KullaniciProfilID, "0");
                        GirisModel sonuc = JsonConvert.DeserializeObject<GirisModel>(response);
                        if (sonuc?.kullanici == null)
                        {
                            await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                            return;
                        }
                        App.KullaniciGirisModel = sonuc;
                        VekaletVerilmisMi();
                    }
                    catch (Exception ex)
                    {
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    }
                }
			});
			ListView listView = (ListView)sender;
			listView.SelectedItem = null;
		}

        async void onRefresh(object sender, EventArgs e)
        {
            HesaplariListele();
        }

        public async void VekaletVerilmisMi() {
            // A VerilenVekaletID other than null, "" or "0" blocks the normal landing: the user is
            // asked first, and only a successful VekaletGeriAl rebuilds Detail and Master.
            // Answering no leaves the current pages as they are.
            if (App.KullaniciGirisModel.kullanici.VerilenVekaletID != "0" &&  App.KullaniciGirisModel.kullanici.VerilenVekaletID != null &&  App.KullaniciGirisModel.kullanici.VerilenVekaletID != "") {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await DisplayAlert("Vekalet", App.KullaniciGirisModel.kullanici.VerilenVekaletAdiSoyadi + " kullanıcısına verilmiş aktif vekaletiniz vardır. Sisteme giriş yapabilmek için vekaleti geri almanız gerekmektedir. Vekaleti geri almak ister misiniz?", "Evet", "Hayır"))
                    {
                        try
                        {
                            var response = await manager.VekaletGeriAl(App.KullaniciGirisModel.kullanici.VerilenVekaletID);
                            // Only the exact reply "1" counts as success; any other text shows the
                            // failure alert.
                            if (response == "1")
                            {
								((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(0))
								{
									BarBackgroundColor = Color.FromHex("#2196F3"),
									BarTextColor = Color.White
								};
                                ((PageMaster)Application.Current.MainPage).Master = new PageMenu
                                {
                                    Title = "Menü"
                                };
                            }
                            else {
                                await DisplayAlert("Hata", "Vekalet geri alınamadı.", "Tamam");
                            }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                        }
                    }
                });
            } else {
				((PageMaster)Application.Current.MainPage).Detail = new NavigationPage(new PageBelgelerim(0))
				{
					BarBackgroundColor = Color.FromHex("#2196F3"),
					BarTextColor = Color.White
				};
				((PageMaster)Application.Current.MainPage).Master = new PageMenu
				{
					Title = "Menü"
				};
            }
        }
    }
}
