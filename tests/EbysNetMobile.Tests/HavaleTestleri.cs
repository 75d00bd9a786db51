/*
 * Checks forwarding and paraf/signature from the document viewer. Recipients are chosen from the
 * ready list, a search and the selected list, with warnings for duplicates and for users or units
 * that already hold the document. The tests also cover mobile and electronic signing and the rules
 * on search rights, phone numbers and proxies. Results are then checked from the recipients' side,
 * by logging in again or restarting.
 */
using Xunit;

namespace EbysNetMobile.Tests
{
    public class HavaleTestleri
    {
        [Fact]
        public void BelgeSecilenKisiVeBirimlereHavaleEdilir_UyarilarlaBirlikte()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                ortam.BelgeAc("Havale Bekleyenler", "Personel eğitim programı");
                var ekran = ortam.K("tap Havale Et");
                // Row 8 of the ready list is a suggested person, and the same person is already in
                // the selected list.
                Assert.Contains("8:      > Ayşe Demir (Öneri)", ekran);
                Assert.Contains("lsvSeciliKullaniciBirim: (liste, 1 satır)\n  0: Ayşe Demir", ekran);

                // Selecting a row of the selected list removes it, so the list is empty when
                // Havale Et is tapped.
                ortam.K("select lsvSeciliKullaniciBirim 0");
                Assert.Contains("Havale edecek yer seçmeden havale işlemi yapamazsınız!", ortam.K("tap Havale Et"));
                ortam.K("answer Tamam", "type entKullanici ali", "tap Ara");
                Assert.Contains("0: Ali Çelik - Yazı İşleri Müdürlüğü", ortam.K("select lsvKullanici 0"));
                Assert.Contains("Bu kullanıcı listede zaten var!", ortam.K("select lsvKullanici 0"));
                // Ready-list rows 1 and 6 are refused because that user or that unit already holds
                // the document.
                Assert.Contains("Kullanıcıda bu belge mevcut olduğu için", ortam.K("answer Tamam", "select lsvHazirKullaniciBirim 1"));
                Assert.Contains("Birimde bu belge mevcut olduğu için", ortam.K("answer Tamam", "select lsvHazirKullaniciBirim 6"));
                Assert.Contains("Bu kullanıcı listede zaten var!", ortam.K("answer Tamam", "select lsvHazirKullaniciBirim 2"));
                // With the server cut off, choosing row 0 fails; once reconnected, row 4 adds the
                // person at position 1.
                Assert.Contains("Veriler İşlenemedi", ortam.Kesikken("answer Tamam", "select lsvHazirKullaniciBirim 0"));
                Assert.Contains("1:      > Ayşe Demir", ortam.K("answer Tamam", "select lsvHazirKullaniciBirim 4"));
                ortam.K("type entGenelNot Acil bakılsın");
                Assert.Contains("Belge havale edildi.", ortam.K("tap Havale Et"));
                Assert.DoesNotContain("Personel eğitim programı", ortam.K("answer Tamam"));

                // Menu row 4 logs out, so the recipient can log in and see both records and the
                // general note.
                ortam.K("tap Menü", "select lswMenuItems 4");
                ortam.Giris("ali");
                ortam.BelgeAc("Havale Bekleyenler", "Personel eğitim programı");
                ekran = ortam.K("tap Detay", "tap Havaleler");
                Assert.Contains("Ahmet Yılmaz | Bilgi İşlem Müdürlüğü | Ali Çelik | Yazı İşleri Müdürlüğü", ekran);
                Assert.Contains("Genel Not : Acil bakılsın", ekran);
                Assert.Contains("Ahmet Yılmaz | Bilgi İşlem Müdürlüğü | Ayşe Demir | Yazı İşleri Müdürlüğü", ekran);
            }
        }

        [Fact]
        public void ParafImzaMobilVeElektronikImzaylaBelgeyiNumaralandiripGonderir()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                ortam.BelgeAc("Paraf/İmza Bekleyenler", "Yazılım lisans yenileme");
                var ekran = ortam.K("tap Paraf/İmza");
                Assert.Contains("[Ara] (pasif)", ekran);
                // For paraf/signature the search is disabled, and the selected list is filled in
                // advance with a person and a unit.
                Assert.Contains("lsvSeciliKullaniciBirim: (liste, 2 satır)\n  0:      > Ayşe Demir\n  1: Mali Hizmetler Müdürlüğü", ekran);

                ekran = ortam.K("tap Mobil İmza İle Parafla/İmzala", "select lsvBelgeler 0");
                Assert.Contains("0: Ali Çelik - 02.12.2026 10:00 (Paraf)", ekran);
                Assert.Contains("Belge havale edildi.", ortam.K("tap Mobil İmza"));
                ortam.K("answer Tamam");

                ortam.BelgeAc("Paraf/İmza Bekleyenler", "Donanım envanter raporu");
                ortam.K("tap Paraf/İmza");
                Assert.Contains("E-imza uygulamasının kurulu olduğundan emin olunuz!", ortam.K("tap Elektronik İmza İle Parafla/İmzala"));
                // Electronic signing first warns that the e-signature app is needed, then asks for
                // a permission.
                Assert.Contains("[İzin Ver] [Reddet]", ortam.K("answer Tamam"));
                ortam.K("answer İzin Ver", "tap Elektronik İmza İle Parafla/İmzala");
                Assert.DoesNotContain("Diyalog", ortam.K("answer İptal"));
                // Cancelling the signing dialog leaves no operation running on the device loop.
                Assert.Equal(0, ortam.Cihaz.Dongu.CalisanIslem);
                Assert.Contains("İmzalanacak dosyalar: Üst Yazı, Ek-1", ortam.K("tap Elektronik İmza İle Parafla/İmzala"));
                ekran = ortam.K("answer İmzala");
                // After signing, the app is back on the Paraf/İmza Bekleyenler list, with only the
                // menu in the toolbar and one document left.
                Assert.Contains("=== Paraf/İmza Bekleyenler", ekran);
                Assert.Contains("Araç çubuğu: [Menü]", ekran);
                Assert.Contains("(liste, 1 satır)", ekran);

                ortam.Baslat();
                ortam.Giris("ayse");
                ortam.K("answer Tamam " + ortam.SmsKodu());
                ekran = ortam.K("tap Havale Bekleyenler");
                // The recipient finds both documents numbered in the order they were signed, one
                // in the personal list and one in the unit list.
                Assert.Contains("| 2026/1 | Yazılım lisans yenileme | Ahmet Yılmaz", ekran);
                Assert.Contains("| 2026/2 | Donanım envanter raporu | Ahmet Yılmaz", ortam.K("tap Birimimde Bekleyenler"));
            }
        }

        [Fact]
        public void AramaYetkisiTelefonVeVekilImzasiKurallari()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("zeynep");
                ortam.BelgeAc("Paraf/İmza Bekleyenler", "Sunucu odası klima arızası");
                ortam.K("tap Paraf/İmza", "type entKullanici ali");
                // An unnumbered document can be sent only to users set for it in advance, so the
                // search is refused.
                Assert.Contains("Sayı almamış belgeyi sadece tanımlanmış kullanıcılara havale edebilirsiniz!", ortam.K("tap Ara"));
                ortam.K("answer Tamam");
                // Choosing this preset row leaves it in the selected list.
                Assert.Contains("0:      > Ahmet Yılmaz", ortam.K("select lsvSeciliKullaniciBirim 0"));
                // Mobile signing is refused for an account with no phone number on record.
                Assert.Contains("Telefon numaranızın sistemde kayıtlı olması gerekiyor.", ortam.K("tap Mobil İmza İle Parafla/İmzala", "tap Mobil İmza"));

                ortam.Baslat();
                ortam.Giris("ahmet");
                // After the restart, the user accepts the first proxy entry, and this lets the
                // document be signed with a mobile signature.
                ortam.K("tap Menü", "select lswMenuItems 2", "select lsvVekaletler 0", "answer Evet");
                ortam.BelgeAc("Paraf/İmza Bekleyenler", "Ödenek aktarma talebi");
                Assert.Contains("Belge havale edildi.", ortam.K("tap Paraf/İmza", "tap Mobil İmza İle Parafla/İmzala", "tap Mobil İmza"));
                Assert.DoesNotContain("Ödenek aktarma talebi", ortam.K("answer Tamam"));
            }
        }
    }
}
