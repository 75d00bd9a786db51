/*
 * Fills a read-only detail view for one document from the model it receives, then loads that
 * document's notes from the server into lsvNotlar. The fields are filled synchronously in the
 * constructor. Loading the notes is started without awaiting, so the notes appear after the page
 * is already shown.
 */
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace EbysNetMobile.Pages
{
    public partial class PageEvrakBilgileri : ContentPage
    {
        readonly ServiceManager manager = new ServiceManager();
        public PageEvrakBilgileri(EvrakBilgiHakkinda model)
        {
            InitializeComponent();
            BelgeDetayiYukle(model);
            NotlariGetir(model.EvrakID);
        }

        public void BelgeDetayiYukle(EvrakBilgiHakkinda model)
        {
            // If there is no official number, the document ID is shown under the label Referans
            // No; otherwise the number is shown under the label Sayı.
            if (model.Sayi == null)
            {
                lblSayi.Text = "Referans No";
                entSayi.Text = model.EvrakID;
            }
            else
            {
                lblSayi.Text = "Sayı";
                entSayi.Text = model.Sayi;
            }

            entTarih.Text = model.Tarih;
            entTuru.Text = model.EvrakTuruText;
            entAkisAdi.Text = model.AkisAdi;
            entHazirlayanBirim.Text = model.HazirlayanBirim;
            entImzaBirimi.Text = model.ImzaBirimi;
            entKonu.Text = model.Aciklama;
            entKonuKodu.Text = model.SDP;
            entGizlilik.Text = model.GizlilikText;
        }

        public async void NotlariGetir(string EvrakID)
        {
            try
            {
                var obj = await manager.EvrakNotlariGetir(EvrakID);
                if (App.IsLogin == true)
                {
                    var model = JsonConvert.DeserializeObject<System.Collections.Generic.List<EvrakNot>>(obj);
                    // The notes list is bound only when there is at least one note, so an empty
                    // result leaves lsvNotlar unchanged with no alert.
                    if (model.Count > 0)
                    {
                        lsvNotlar.ItemsSource = model;
                    }
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new PageLogin());
                }
            }
            catch (Exception ex)
            {
                // Network, parse and null-result errors all end here with the same generic alert.
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }

        async void Back(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
