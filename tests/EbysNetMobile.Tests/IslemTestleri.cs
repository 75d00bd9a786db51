/*
 * Checks the document actions other than forwarding: taking a unit's document, following,
 * archiving, returning, restarting a workflow and answering a coordination. Each action first asks
 * or prompts, then reports success in a dialog, and after Tamam the document leaves the list it
 * came from. Some tests then log in as the next holder to see where the document went.
 */
using Xunit;

namespace EbysNetMobile.Tests
{
    public class IslemTestleri
    {
        [Fact]
        public void BirimdekiBelgeTeslimAlininHavaleListesineGecer()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                ortam.BelgeAc("Birimimde Bekleyenler", "Sunucu bakım bildirimi");
                // Taking delivery asks for confirmation; Evet sends the request and Tamam returns
                // to the unit list.
                Assert.Contains("Belgeyi teslim almak istiyor musunuz?", ortam.K("tap Teslim Al"));
                Assert.Contains("Belge teslim alındı.", ortam.K("answer Evet"));
                var ekran = ortam.K("answer Tamam");
                Assert.Contains("=== Birimimde Bekleyenler", ekran);
                Assert.DoesNotContain("Sunucu bakım bildirimi", ekran);
                // The document moves from the unit list to the personal Havale Bekleyenler list
                // and still shows its sender.
                Assert.Contains("Sunucu bakım bildirimi | Mehmet Kaya", ortam.K("tap Havale Bekleyenler"));
            }
        }

        [Fact]
        public void TakibeAlinanBelgeIkinciKezAlinamaz()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                ortam.BelgeAc("Havale Bekleyenler", "Personel eğitim programı");
                Assert.Contains("Belge takibe alındı.", ortam.K("tap Takip", "answer Evet"));
                // Once the document is followed, the Takip button is hidden on this page.
                Assert.DoesNotContain("[Takip]", ortam.K("answer Tamam"));

                ortam.K("tap Kapat");
                ortam.BelgeAc("Havale Bekleyenler", "Personel eğitim programı");
                // After reopening, the button is shown again, so the second request reaches the
                // server and comes back as an error dialog titled HATA.
                var ekran = ortam.K("tap Takip", "answer Evet");
                Assert.Contains("--- Diyalog: HATA\nBelge zaten takibinizde.", ekran);
            }
        }

        [Fact]
        public void BelgeArsivSecilipAciklamaylaArsiveKaldirilir()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                ortam.BelgeAc("Havale Bekleyenler", "Personel eğitim programı");
                var ekran = ortam.K("tap Arşiv");
                // Only the archive of the user's unit and the general archive are offered, not the
                // archive of another unit.
                Assert.Contains("0: Bilgi İşlem Arşivi\n  1: Genel Arşiv\n", ekran);
                Assert.DoesNotContain("Yazı İşleri Arşivi", ekran);

                // The checks run in order: an archive must be chosen first, then a description
                // given.
                Assert.Contains("Lütfen arşiv seçiniz.", ortam.K("tap Arşive Kaldır"));
                Assert.Contains("Lütfen açıklama giriniz.", ortam.K("answer Tamam", "select lsvKullanici 1", "tap Arşive Kaldır"));
                ortam.K("answer Tamam", "type entAciklama dosyalandı", "pick pckKaldirmaNedeni 1");
                Assert.Contains("Belge arşive kaldırıldı.", ortam.K("tap Arşive Kaldır"));
                Assert.DoesNotContain("Personel eğitim programı", ortam.K("answer Tamam"));
            }
        }

        [Fact]
        public void BelgeAciklamaylaGondereneIadeEdilir()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                ortam.BelgeAc("Havale Bekleyenler", "Personel eğitim programı");
                // Return opens a prompt with a text entry and the İade Et and İptal buttons; İptal
                // leaves the document open.
                Assert.Contains("Giriş: \n[İade Et] [İptal]", ortam.K("tap İade Et"));
                Assert.Contains("[İade Et]", ortam.K("answer İptal"));
                Assert.Contains("Lütfen açıklama giriniz.", ortam.K("tap İade Et", "answer İade Et"));
                // The text after the button name is the reason for the return, and an empty reason
                // is refused.
                Assert.Contains("Belge iade edildi.", ortam.K("answer Tamam", "tap İade Et", "answer İade Et Yanlış birim"));
                Assert.DoesNotContain("Personel eğitim programı", ortam.K("answer Tamam"));

                ortam.K("tap Menü", "select lswMenuItems 4");
                ortam.Giris("ali");
                ortam.BelgeAc("Havale Bekleyenler", "Personel eğitim programı");
                // The receiver sees the reason in the havale note, prefixed with İade.
                Assert.Contains("Havale Notu : İade: Yanlış birim", ortam.K("tap Detay", "tap Havaleler"));
            }
        }

        [Fact]
        public void IsAkisliBelgeYenidenBaslatilincaIlkAdimaDoner()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                // Only some documents offer a restart; this one has no Yeniden Başlat button.
                Assert.DoesNotContain("[Yeniden Başlat]", ortam.BelgeAc("Paraf/İmza Bekleyenler", "Ağ altyapısı raporu"));
                ortam.K("tap Kapat");
                ortam.BelgeAc("Paraf/İmza Bekleyenler", "Donanım envanter raporu");
                Assert.Contains("Belge yeniden başlatıldı.", ortam.K("tap Yeniden Başlat", "answer Yeniden Başlat Eksik ek"));
                // After a restart with a reason, the document leaves this user's list and appears
                // in the other user's list, at its first step.
                Assert.DoesNotContain("Donanım envanter raporu", ortam.K("answer Tamam", "tap Paraf/İmza Bekleyenler"));

                ortam.K("tap Menü", "select lswMenuItems 4");
                ortam.Giris("ali");
                Assert.Contains("Donanım envanter raporu", ortam.K("tap Paraf/İmza Bekleyenler"));
            }
        }

        [Fact]
        public void KoordinasyonReddedilirOnaylanirVeyaImzayaGider()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                ortam.BelgeAc("Koordinasyonlar", "Yönetmelik taslağı");
                // Onay/Red opens a prompt with Reddet and Onayla, and the text after the button
                // name becomes the note.
                Assert.Contains("[Reddet] [Onayla]", ortam.K("tap Onay/Red"));
                Assert.Contains("Belge koordinasyonu onay ile tamamlandı.", ortam.K("answer Onayla Uygundur"));
                var ekran = ortam.K("answer Tamam");
                Assert.Contains("=== Koordinasyonlar", ekran);
                Assert.DoesNotContain("Yönetmelik taslağı", ekran);

                ortam.BelgeAc("Koordinasyonlar", "Hizmet içi eğitim yönergesi");
                ekran = ortam.K("tap Onay/Red", "answer Onayla Parafladım");
                // Approving this document opens the Paraf/İmza page with the search disabled,
                // because the document still needs a signature.
                Assert.Contains("=== Paraf/İmza (PageHavaleEt)", ekran);
                Assert.Contains("[Ara] (pasif)", ekran);
                // Electronic signing fails while the server is unreachable, and mobile signing
                // then completes.
                Assert.Contains("Veriler İşlenemedi", ortam.Kesikken("tap Elektronik İmza İle Parafla/İmzala"));
                Assert.Contains("Belge havale edildi.", ortam.K("answer Tamam", "tap Mobil İmza İle Parafla/İmzala", "tap Mobil İmza"));
                Assert.Contains("(liste, 0 satır)", ortam.K("answer Tamam"));

                ortam.K("tap Menü", "select lswMenuItems 4");
                ortam.Giris("zeynep");
                ortam.BelgeAc("Koordinasyonlar", "Bilgi güvenliği politikası");
                // A second account rejects another coordination and gives a reason.
                Assert.Contains("Belge koordinasyonu red ile tamamlandı.", ortam.K("tap Onay/Red", "answer Reddet Kapsam eksik"));
                ortam.K("answer Tamam");

                ortam.K("tap Menü", "select lswMenuItems 4");
                ortam.Giris("ahmet");
                // After the rejection, the document no longer shows the coordination notice to its
                // holder.
                Assert.DoesNotContain("Koordinasyon onayı bekleniyor", ortam.BelgeAc("Havale Bekleyenler", "Bilgi güvenliği politikası"));
            }
        }
    }
}
