/*
 * Shows a two-tab page for vekalet and hesap entries, and replaces the back button with a sign-out
 * confirmation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EbysNetMobile.Pages
{
	public partial class PageVekaletHesap : TabbedPage
	{
        public PageVekaletHesap ()
		{
			InitializeComponent ();

            this.Title = "Vekalet ve Hesaplar";

            var icerikVekalet = new PageVekaletler();
            var icerikHesap = new PageHesaplar();

            // Tabs appear in the order they are added, so vekalet comes first.
            this.Children.Add(icerikVekalet);
            this.Children.Add(icerikHesap);
        }

        protected override bool OnBackButtonPressed()
        {
            // True olduğunda geri tuşuna basılmamış gibi sayıyor
            Device.BeginInvokeOnMainThread(async () =>
            {
                var cevap = await DisplayAlert("Çıkış", "Çıkış yapmak istediğinize emin misiniz?", "Evet", "Hayır");

                // Only an Evet answer calls CikisYap; Hayır leaves the page open.
                if (cevap)
                    DependencyService.Get<ILocalize>().CikisYap();
            });
            return true;
        }
    }
}
