/*
 * Checks what a fresh start shows and keeps: each test gets its own Ortam, with a server on a free
 * local port and a device on a new temporary folder, and reads the screen back as text.
 */
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace EbysNetMobile.Tests
{
    public class BaslangicTestleri
    {
        [Fact]
        public void UygulamaBaslarGirisSayfasiGelirVeBildirimKaydiSaklanir()
        {
            using (var ortam = new Ortam())
            {
                Assert.Contains("(PageLogin)", ortam.Ekran);
                Assert.Contains("[Giriş]", ortam.Ekran);
                // The push-token entry must reach Properties.json during startup alone, with no
                // user action.
                Assert.Contains("NotAndRegId", File.ReadAllText(Path.Combine(ortam.Klasor, "Properties.json")));
            }
        }

        [Fact]
        public void SunucuAdresiKaydedilirVeYenidenBaslatinca_KullaniciAdiyla_Kalir()
        {
            // With adresKayitli false no Properties.json is written, so the app starts with no
            // server address.
            using (var ortam = new Ortam(adresKayitli: false))
            {
                Assert.Contains("Öncelikle EBYSNet sunucu ayarlarını giriniz!", ortam.K("tap Giriş"));
                ortam.K("answer Tamam");
                Assert.Contains("entIpAdres: (Entry) https://", ortam.K("tap Ayarlar"));
                ortam.K("type entIpAdres " + ortam.Adres);
                Assert.Contains("(PageLogin)", ortam.K("tap Kaydet"));
                Assert.Equal(ortam.Adres, App.IpAdres);

                Assert.Contains("Kullanıcı Adı/Şifre giriniz", ortam.K("tap Giriş"));
                ortam.K("answer Tamam");
                Assert.Contains("(PageBelgelerim)", ortam.Giris("ahmet"));

                // Baslat starts a new device on the same folder, so whatever shows next can only
                // come from saved data.
                ortam.Baslat();
                Assert.Contains("entKullaniciAdi: (Entry) ahmet", ortam.Ekran);
                Assert.Contains("entIpAdres: (Entry) " + ortam.Adres, ortam.K("tap Ayarlar"));
            }
        }

        [Fact]
        public void GosterilenHerDugmeYuvasininUstuneSabitlenir()
        {
            using (var ortam = new Ortam())
            {
                var sayfa = (ContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
                // The buttons are found as the first StackLayout inside the page's AbsoluteLayout;
                // if that layout changes, these casts throw before the assertions run.
                var dugmeler = ((StackLayout)((AbsoluteLayout)sayfa.Content).Children[0]).Children.OfType<Button>().ToList();

                Assert.Equal(2, dugmeler.Count);
                Assert.All(dugmeler, d => Assert.Equal(LayoutOptions.Start, d.VerticalOptions));
            }
        }
    }
}
