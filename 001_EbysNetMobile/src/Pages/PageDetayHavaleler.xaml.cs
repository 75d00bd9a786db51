/*
 * Shows the transfer history of one document. The constructor stores the id and starts an
 * unawaited load, which fills lsvHavaleler from the service's JSON list, or sends the app to login
 * when App.IsLogin is false after the call.
 */
using System;
using EbysNetMobile.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EbysNetMobile.Pages
{
    public partial class PageDetayHavaleler : ContentPage
    {
        private readonly ServiceManager manager = new ServiceManager();
        private String EvrakID;

        public PageDetayHavaleler(String _EvrakID)
        {
            InitializeComponent();
            EvrakID = _EvrakID;
            HavaleGecmisiYukle();
        }

        public async void HavaleGecmisiYukle()
        {
            try
            {
                String jsonHavale = await manager.HavaleGecmisiGetir(EvrakID);
                if(App.IsLogin)
                {
                    List<HavaleGecmisi> havaleler = JsonConvert.DeserializeObject<List<HavaleGecmisi>>(jsonHavale);
                    // A null or empty result leaves the list untouched, and the user gets no
                    // message.
                    if (havaleler != null && havaleler.Count > 0)
                        lsvHavaleler.ItemsSource = havaleler;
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
