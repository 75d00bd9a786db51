/*
 * Loads the related and linked documents of one document into two lists. The constructor stores
 * the id and starts an unawaited fetch, and the single response carries both collections.
 */
using System;
using EbysNetMobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;

namespace EbysNetMobile.Pages
{
    public partial class PageDetayIlgiIliski : ContentPage
    {
        private readonly ServiceManager manager = new ServiceManager();
        private String EvrakID;

        public PageDetayIlgiIliski(String _EvrakID)
        {
            InitializeComponent();
            EvrakID = _EvrakID;
            IlgiIliskiGetir();
        }

        public async void IlgiIliskiGetir()
        {
            try
            {
                String jsonIlgiIliski = await manager.IlgiIliskiGetir(EvrakID);
                if (App.IsLogin)
                {
                    IlgiIliski ilgiIliski = JsonConvert.DeserializeObject<IlgiIliski>(jsonIlgiIliski);
                    // Each list is filled only when its collection has items. A null collection
                    // throws, so the catch alert appears, and when Ilgiler is null, Iliskiler is
                    // never set.
                    if (ilgiIliski.Ilgiler.Count > 0)
                        lsvIlgiler.ItemsSource = ilgiIliski.Ilgiler;
                    if (ilgiIliski.Iliskiler.Count > 0)
                        lsvIliskiler.ItemsSource = ilgiIliski.Iliskiler;
                }
                else
                {
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new PageLogin());
                }





            }catch(Exception e)
            {
                await DisplayAlert("EBYSNet", "Veriler İşlenemedi", "Tamam");
            }
        }
    }
}
