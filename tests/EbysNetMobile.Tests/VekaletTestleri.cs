/*
 * Four xUnit tests drive the app through an Ortam instance with text commands (tap, select, type,
 * date, answer, refresh) and check the screen text that comes back. Each test creates and disposes
 * its own Ortam. Within a test the steps depend on their order, because each command acts on
 * whatever screen or dialog the previous step left open, and every dialog is answered before the
 * next step.
 */
using Xunit;

namespace EbysNetMobile.Tests
{
    public class VekaletTestleri
    {
        [Fact]
        public void VekaletVerilirEksikSecimVeTarihUyarilariyla_VerenCikisYapar()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                var ekran = ortam.K("tap Menü", "select lswMenuItems 1");
                // Row 0 of this screen lists Bilgi İşlem Müdürlüğü with a white colour marker
                // before anything is selected.
                Assert.Contains("0: (renk #FFFFFFFF) | Bilgi İşlem Müdürlüğü", ekran);
                // Vekalet Ver is checked in order: the user first, then the profile, then the
                // dates.
                Assert.Contains("Lütfen kullanıcı seçiniz.", ortam.K("tap Vekalet Ver"));
                // The search text "ay" leaves lsvKullanici empty, while "ayş" in the next step
                // gives a row 0 to select.
                Assert.Contains("lsvKullanici: (liste, 0 satır)", ortam.K("answer Tamam", "type sboxHasta ay"));
                ortam.K("type sboxHasta ayş", "select lsvKullanici 0");
                Assert.Contains("Lütfen profil seçiniz.", ortam.K("tap Vekalet Ver"));
                // After profile 0 is selected, its row shows #FF8BC34A instead of the white marker
                // seen earlier.
                Assert.Contains("0: (renk #FF8BC34A)", ortam.K("answer Tamam", "select lsvProfiller 0"));

                // The date rules are checked as end before now, then end before start, then start
                // before now. Each step is set up so only the next rule fails; for example, end
                // 2099-01-01 with start 2099-02-01 passes the first rule but fails the second.
                Assert.Contains("Bitiş tarihi şu andan küçük olamaz.", ortam.K("date dpkTarih 2020-01-01", "tap Vekalet Ver"));
                Assert.Contains("Bitiş tarihi başlangıç tarihinden küçük olamaz.", ortam.K("answer Tamam", "date dpkTarih 2099-01-01", "date dpkTarihBas 2099-02-01", "tap Vekalet Ver"));
                Assert.Contains("Başlangıç tarihi şu andan küçük olamaz.", ortam.K("answer Tamam", "date dpkTarihBas 2020-01-01", "tap Vekalet Ver"));
                // Start 2098-01-01 with end 2099-01-01 passes all three rules, so the next tap
                // reaches the confirmation.
                ortam.K("answer Tamam", "date dpkTarihBas 2098-01-01");

                Assert.Contains("Ayşe Demir kişisine vekalet vermek istiyor musunuz?", ortam.K("tap Vekalet Ver"));
                // Granting a vekalet logs the giver out, and a new login as ahmet then shows the
                // active-vekalet warning.
                Assert.Contains("Vekalet işlemi gerçekleştirildi. Sistemden çıkış yapılacak.", ortam.K("answer Evet"));
                Assert.Contains("(PageLogin)", ortam.K("answer Tamam"));

                Assert.Contains("Ayşe Demir kullanıcısına verilmiş aktif vekaletiniz vardır.", ortam.Giris("ahmet"));
            }
        }

        [Fact]
        public void VekaletiOlanKullaniciGiristeGeriAlmadanGiremez()
        {
            using (var ortam = new Ortam())
            {
                // Answering Hayır keeps mehmet on PageLogin, while a second Giriş answered with
                // Evet lets him in.
                Assert.Contains("Ahmet Yılmaz kullanıcısına verilmiş aktif vekaletiniz vardır.", ortam.Giris("mehmet"));
                Assert.Contains("(PageLogin)", ortam.K("answer Hayır"));
                ortam.K("tap Giriş");
                Assert.Contains("(PageBelgelerim)", ortam.K("answer Evet"));

                // After menu item 4, Giris reaches PageBelgelerim directly, with no vekalet prompt
                // for mehmet or zeynep.
                ortam.K("tap Menü", "select lswMenuItems 4");
                Assert.Contains("(PageBelgelerim)", ortam.Giris("mehmet"));
                ortam.K("tap Menü", "select lswMenuItems 4");
                Assert.Contains("(PageBelgelerim)", ortam.Giris("zeynep"));
            }
        }

        [Fact]
        public void VekaletHesabinaVeDigerProfileGecilirKendiHesabinaDonulur()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                var ekran = ortam.K("tap Menü", "select lswMenuItems 2");
                Assert.Contains("0: Memur Mehmet Kaya | Mali Hizmetler Müdürlüğü | 01.01.2026 00:00 - 31.12.2099 00:00", ekran);
                Assert.Contains("Mehmet Kaya vekaletine geçmek istiyor musunuz?", ortam.K("select lsvVekaletler 0"));
                Assert.Contains("Bütçe tahmini", ortam.K("answer Evet"));

                // While using Mehmet Kaya's vekalet, the menu shows his name and offers Kendi
                // Hesabıma Dön as item 1; choosing it restores Ahmet Yılmaz.
                ekran = ortam.K("tap Menü");
                Assert.Contains("txtUser: Mehmet Kaya", ekran);
                Assert.Contains("1: Kendi Hesabıma Dön", ekran);
                Assert.Contains("Bilgisayar alımı hakkında", ortam.K("select lswMenuItems 1"));
                Assert.Contains("txtUser: Ahmet Yılmaz", ortam.K("tap Menü"));

                // Ekran holds the screen text left by the last command; switching to row 1 of
                // Hesaplar changes txtBirim.
                ortam.K("select lswMenuItems 2", "tap Hesaplar");
                Assert.Contains("1: Müdür Ahmet Yılmaz | Yazı İşleri Müdürlüğü", ortam.Ekran);
                Assert.Contains("Arşiv düzenlemesi", ortam.K("select lsvHesaplar 1", "answer Evet"));
                Assert.Contains("txtBirim: Yazı İşleri Müdürlüğü", ortam.K("tap Menü"));
            }
        }

        [Fact]
        public void VekaletGeriAlininicaVekilinOturumuDuserGiriseDoner()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                // Ahmet first switches into Mehmet's vekalet, so the revocation below hits an
                // active session.
                ortam.K("tap Menü", "select lswMenuItems 2", "select lsvVekaletler 0", "answer Evet");

                // "Data":1 in the reply to the VekaletGeriAl request is the result this test
                // expects.
                Assert.Contains("\"Data\":1", ortam.Istek("mehmet", "3", "VekaletGeriAl", new { vekaletID = "1" }));

                // The next refresh drops the session, so the app returns to PageLogin and
                // App.IsLogin is false.
                Assert.Contains("(PageLogin)", ortam.K("refresh lsvBelgeler"));
                Assert.False(App.IsLogin);
            }
        }
    }
}
