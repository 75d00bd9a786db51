/*
 * Checks logging in, SMS verification and the side menu against the test server; every seeded
 * account uses the password 1234, which Ortam.Giris types.
 */
using Xunit;

namespace EbysNetMobile.Tests
{
    public class GirisTestleri
    {
        [Fact]
        public void YanlisSifreReddedilirDogrusuBelgelerimeGirer()
        {
            using (var ortam = new Ortam())
            {
                ortam.K("type entKullaniciAdi ahmet", "type entKullaniciParola yanlis");
                Assert.Contains("Kullanıcı bilgileri hatalı!", ortam.K("tap Giriş"));
                // The error dialog must be dismissed before typing again; only the password is
                // retyped, because the user name stays in its field.
                ortam.K("answer Tamam", "type entKullaniciParola 1234");

                var ekran = ortam.K("tap Giriş");
                Assert.Contains("(PageBelgelerim)", ekran);
                Assert.Contains("textHavaleBekleyenCount: 3", ekran);
                Assert.True(App.IsLogin);
            }
        }

        [Fact]
        public void SmsKontroluOlanKullaniciKodlaGirer_YanlisKodVeIptalGirmez()
        {
            using (var ortam = new Ortam())
            {
                // This account needs a code sent by SMS, so the password alone only opens the code
                // dialog.
                Assert.Contains("--- Diyalog: Doğrulama Kodu", ortam.Giris("ayse"));
                Assert.Contains("(PageLogin)", ortam.K("answer İptal"));

                ortam.K("tap Giriş");
                // An answer followed by text fills the dialog's entry, and a wrong code keeps the
                // user out.
                Assert.Contains("Dogrulama kodu hatalı!", ortam.K("answer Tamam 000000"));
                ortam.K("answer Tamam", "tap Giriş");

                // SmsKodu takes the last code the server printed, which is the one sent for this
                // attempt.
                Assert.Contains("(PageBelgelerim)", ortam.K("answer Tamam " + ortam.SmsKodu()));
            }
        }

        [Fact]
        public void MenuKullaniciyiGosterirVeSayfalaraGotururCikisGiriseDoner()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                var menu = ortam.K("tap Menü");
                Assert.Contains("imgUser: (resim user.png)", menu);
                Assert.Contains("txtUser: Ahmet Yılmaz", menu);
                Assert.Contains("txtBirim: Bilgi İşlem Müdürlüğü", menu);
                // Menu rows are chosen by index: 0 returns to Belgelerim, 1 opens Vekalet Ver, 2
                // opens the page with the Vekaletler and Hesaplar tabs, 3 opens the about page and
                // 4 logs out.
                Assert.Contains("1: Vekalet Ver", menu);

                Assert.Contains("(PageVekaletVer)", ortam.K("select lswMenuItems 1"));
                Assert.Contains("Sekmeler: <Vekaletler> Hesaplar", ortam.K("tap Menü", "select lswMenuItems 2"));
                Assert.Contains("(PageBelgelerim)", ortam.K("tap Menü", "select lswMenuItems 0"));

                var hakkinda = ortam.K("tap Menü", "select lswMenuItems 3");
                Assert.Contains("EBYSNet Mobile", hakkinda);
                Assert.Contains("Sürüm 1.0.0", hakkinda);

                Assert.Contains("(PageLogin)", ortam.K("tap Menü", "select lswMenuItems 4"));
            }
        }
    }
}
