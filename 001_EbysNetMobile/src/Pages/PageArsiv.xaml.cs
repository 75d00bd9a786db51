/*
 * Lets the user file a document into one of the archives the server allows. The archive list is
 * fetched when the page is built, and a row tap records the chosen archive. The toolbar action
 * checks the chosen archive, the description and the removal reason, then sends them with the
 * document id. On success the signed-in shell's detail is replaced by a fresh document list and
 * this stack pops to its root. A false App.IsLogin after any call sends the app back to login.
 */
using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EbysNetMobile.Pages
{
    public partial class PageArsiv : ContentPage
    {
        /// <summary>
        /// Document id passed to the archive call; it is set once in the constructor.
        /// </summary>
        private String evrakId;
        private PageImajView pageImajView;

        /// <summary>
        /// Archive picked in the list; null means nothing is chosen yet, which onKaydet treats as a
        /// validation failure.
        /// </summary>
        private ArsivModel SecilenArsiv;
        private readonly ServiceManager manager = new ServiceManager();


        public PageArsiv(PageImajView _pageImajView, String _evrakId)
        {
            InitializeComponent();
            evrakId = _evrakId;
            pageImajView = _pageImajView;
            // Not awaited, so the list fills in after the constructor has returned.
            YetkiliArsivleriGetir();
            SecilenArsiv = null;

            ToolbarItems.Add(new ToolbarItem(
                     "Arşive Kaldır",
                     "ic_check_box_white_24dp.png",
                     new Action(async () =>
                     {
                         // onKaydet is async void, so the toolbar action returns as soon as it
                         // starts.
                         onKaydet();
                     }),
                     ToolbarItemOrder.Default,
                     0));
        }


        public async void YetkiliArsivleriGetir()
        {
            try
            {


                String jsonBirimler = await manager.YetkiliArsivler();

                // Read only after the service call returns; when false, the root page is replaced
                // by login and the response is never parsed.
                if (App.IsLogin)
                {
                    List<ArsivModel> birimler = JsonConvert.DeserializeObject<List<ArsivModel>>(jsonBirimler);
                    // A body holding the JSON literal null deserializes to null and is reported
                    // here as a server error.
                    if (birimler != null)
                    {
                        lsvKullanici.ItemsSource = birimler;
                    }
                    else
                    {
                        await DisplayAlert("HATA", "Sunucu Hatası", "Tamam");
                    }
                }
                else
                {
                    Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new PageLogin());
                }

            }
            catch (Exception e)
            {
                await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
            }
        }


        private async void onSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            // Only stored; nothing is sent until the toolbar action runs.
            SecilenArsiv = (ArsivModel)e.SelectedItem;

        }


        private async void onKaydet()
        {

                if (string.IsNullOrEmpty(entAciklama.Text) || SecilenArsiv == null || pckKaldirmaNedeni.SelectedIndex < 0)
                {
                    // Only the first missing input is reported, in the order archive, description,
                    // reason. With both archive and description empty, the user sees only the
                    // archive prompt.
                    if (SecilenArsiv == null)
                    {
                        await DisplayAlert("Uyarı", "Lütfen arşiv seçiniz.", "Tamam");
                    }else if (string.IsNullOrEmpty(entAciklama.Text))
                    {
                        await DisplayAlert("Uyarı", "Lütfen açıklama giriniz.", "Tamam");
                    }else
                    {
                        await DisplayAlert("Uyarı", "Lütfen kaldırma nedeni seçiniz.", "Tamam");
                    }
                }
                else
                {
                    try
                    {

                        // The picker's visible text, not its index, decides the reason code, so
                        // renaming a picker item changes what is sent.
                        var kaldirilmaNedeni = GetKaldirmaNedeniId(pckKaldirmaNedeni.Items[pckKaldirmaNedeni.SelectedIndex]);
                        String sonuctext = await manager.ArsiveKaldir(evrakId, SecilenArsiv.ID, kaldirilmaNedeni, entAciklama.Text);
                        if (App.IsLogin)
                        {
                            // Success is signalled by the literal text null; any other text is
                            // shown to the user as the error message.
                            if (sonuctext == "null")
                            {
                                
                                await DisplayAlert("Başarılı", "Belge arşive kaldırıldı.", "Tamam");
                                // Once signed in, MainPage stays the PageMaster; only its Detail changes.
                                PageMaster pageMaster = (PageMaster)Xamarin.Forms.Application.Current.MainPage;
                                pageMaster.Detail = new NavigationPage(new PageBelgelerim())
                                {
                                    BarBackgroundColor = Color.FromHex("#2196F3"),
                                    BarTextColor = Color.White
                                };

                                // Runs after Detail has already been replaced, so the popped pages
                                // are no longer on screen.
                                await Navigation.PopToRootAsync();
                            }
                            else
                            {
                                await DisplayAlert("HATA", sonuctext, "Tamam");
                            }
                        }
                        else
                        {
                            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new PageLogin());
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception in the block above, including a failed PageMaster cast,
                        // ends here with the same generic alert.
                        await DisplayAlert("EBYSNet", "Sunucu Hatası", "Tamam");
                    }
                }
        }


        private async void Back(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        /// <summary>
        /// Maps a reason label to the code string the server call takes: Gereği Yapıldı gives 1 and
        /// Diğer gives 3, while Bilgi Alındı and any unlisted text both give 0.
        /// </summary>
        private String GetKaldirmaNedeniId(String text)
        {
            String nedenID = "0";

            switch (text)
            {
                case "Bilgi Alındı":
                    nedenID = "0";
                    break;
                case "Gereği Yapıldı":
                    nedenID = "1";
                    break;
                case "İptal Edildi":
                    nedenID = "2";
                    break;
                case "Diğer":
                    nedenID = "3";
                    break;
                default:
                    nedenID = "0";
                    break;

            }

            return nedenID;
        }

    }

}
