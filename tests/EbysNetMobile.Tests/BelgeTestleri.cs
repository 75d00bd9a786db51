/*
 * Checks the document lists and the document viewer after logging in as a seeded user: switching
 * and refreshing lists, paging, hiding the bars and zooming, a document taken by someone else
 * meanwhile, and the detail tabs. Ortam.K returns each screen as text, so every assertion looks
 * for a fragment of that text.
 */
using Xunit;

namespace EbysNetMobile.Tests
{
    public class BelgeTestleri
    {
        [Fact]
        public void BelgelerimListeleriBasliklariylaGelirYenilenirVeGeriCikisSorar()
        {
            using (var ortam = new Ortam())
            {
                var ekran = ortam.Giris("ahmet");
                Assert.Contains("textImzaBekleyenCount: 3", ekran);
                Assert.Contains("lsvBelgeler: (liste, 10 satır)", ekran);
                // A list row reads as its colour, its image, its number, its subject and its
                // sender, joined by bars.
                Assert.Contains("(renk #FFFDD8D3) | (resim yok) | 2026/102 | Personel eğitim programı | Ali Çelik", ekran);

                Assert.Contains("=== Paraf/İmza Bekleyenler", ekran = ortam.K("tap Paraf/İmza Bekleyenler"));
                Assert.Contains("Referans No: 5003", ekran);
                Assert.Contains("(liste, 1 satır)", ortam.K("tap Süreli Belgeler"));
                // Refreshing keeps the chosen list, here Süreli Belgeler, rather than going back
                // to the first list.
                Assert.Contains("Cvp. Tar:31.12.2026", ortam.K("refresh lsvBelgeler"));
                Assert.Contains("=== Süreli Belgeler", ortam.Ekran);
                Assert.Contains("(liste, 2 satır)", ortam.K("tap Birimimde Bekleyenler"));
                Assert.Contains("(liste, 10 satır)", ortam.K("tap Son İşlemler"));

                // Back on this page asks before leaving, and answering Evet closes the app on the
                // device.
                Assert.Contains("Çıkış yapmak istediğinize emin misiniz?", ortam.K("back"));
                ortam.K("answer Evet");
                Assert.True(ortam.Cihaz.Kapandi);
            }
        }

        [Fact]
        public void BelgeSayfaSayfaOkunurCubuklarGizlenirVeYakinlastirilir()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                var ekran = ortam.BelgeAc("Havale Bekleyenler", "Personel eğitim programı");
                Assert.Contains("1 / 3", ekran);
                Assert.Contains("[<] (pasif)", ekran);
                Assert.Contains("[Havale Et]\n[Takip]\n[Arşiv]\n[İade Et]", ekran);
                Assert.DoesNotContain("[Teslim Al]", ekran);
                string sayfa1 = Resim(ekran);

                // One tap and one swipe left each move a page forward, so together they go from
                // page 1 to page 3.
                ekran = ortam.K("tap >", "swipe left");
                Assert.Contains("3 / 3", ekran);
                Assert.Contains("[>] (pasif)", ekran);
                ekran = ortam.K("swipe right");
                Assert.Contains("2 / 3", ekran);
                Assert.NotEqual(sayfa1, Resim(ekran));
                // Going back to page 1 must show the same image as the first load, while page 2
                // showed a different one.
                Assert.Equal(sayfa1, Resim(ortam.K("tap <")));
                // With the server cut off the load fails. After the error is dismissed no loading
                // mark is left, and the counter has still moved, so one more swipe reaches the
                // last page.
                Assert.Contains("Veriler İşlenemedi", ortam.Kesikken("swipe left"));
                Assert.DoesNotContain("(yükleniyor)", ortam.K("answer Tamam"));
                Assert.Contains("3 / 3", ortam.K("swipe left"));

                // Each tap on the page toggles the bars: the first tap hides them and the second
                // shows them again.
                Assert.DoesNotContain("[Detay]", ortam.K("tap ContentView"));
                Assert.Contains("[Detay]", ortam.K("tap ContentView"));
                Assert.Contains("ölçek 2.5", ortam.K("pinch 2.5"));
                Assert.DoesNotContain("ölçek", ortam.K("pinch 0.1"));

                Assert.Contains("(PageBelgelerim)", ortam.K("tap Kapat"));
                // A document under coordination shows its notice and has no Havale Et button.
                Assert.Contains("Koordinasyon onayı bekleniyor", ortam.BelgeAc("Havale Bekleyenler", "Bilgi güvenliği politikası"));
                Assert.DoesNotContain("[Havale Et]", ortam.Ekran);
            }
        }

        /// <summary>
        /// Takes 25 characters from the first image mark; if the mark is missing or fewer
        /// characters follow it, Substring throws and the test fails there.
        /// </summary>
        static string Resim(string ekran) => ekran.Substring(ekran.IndexOf("(resim"), 25);

        [Fact]
        public void ArtikElindeOlmayanBelgeSunucuHatasiVerir()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                ortam.K("tap Birimimde Bekleyenler");
                // Zeynep of the same unit takes the document meanwhile.
                Assert.Contains("\"Success\":true", ortam.Istek("zeynep", "4", "TeslimAl", new { evrakID = "5008" }));
                // The other account's TeslimAl call has already succeeded, so opening row 0 gets a
                // server error and the app stays on the list page.
                ortam.K("select lsvBelgeler 0");
                Assert.Contains("Sunucu Hatası", ortam.Ekran);
                Assert.Contains("(PageBelgelerim)", ortam.Ekran);
            }
        }

        [Fact]
        public void DetaySekmeleriBilgiNotGecmisVeIlgiIliskiGosterir()
        {
            using (var ortam = new Ortam())
            {
                ortam.Giris("ahmet");
                // The detail of row 1 in Paraf/İmza Bekleyenler shows a reference number in place
                // of a document number.
                var ekran = ortam.K("tap Paraf/İmza Bekleyenler", "select lsvBelgeler 1", "tap Detay");
                Assert.Contains("lblSayi: Referans No", ekran);
                Assert.Contains("entSayi: 5003", ekran);

                ortam.K("back", "tap Kapat");
                ekran = ortam.BelgeAc("Havale Bekleyenler", "Bilgisayar alımı hakkında");
                ekran = ortam.K("tap Detay");
                Assert.Contains("Sekmeler: <Bilgiler> Havaleler İlgi/İlişki", ekran);
                Assert.Contains("entSayi: 2026/101", ekran);
                Assert.Contains("entKonu: Bilgisayar alımı hakkında", ekran);
                Assert.Contains("0: Ayşe Demir (Yazı İşleri Müdürlüğü) | Havale Notu : Gereğinin yapılmasını rica ederim.", ekran);

                // The Havaleler tab lists the sender, receiver, date and note of each record, with
                // no Genel Not line for this document.
                ekran = ortam.K("tap Havaleler");
                Assert.Contains("Ayşe Demir | Yazı İşleri Müdürlüğü | Ahmet Yılmaz | Bilgi İşlem Müdürlüğü | Havale Tarihi : 01.12.2026 09:00 | Havale Notu :", ekran);
                Assert.DoesNotContain("Genel Not", ekran);

                ekran = ortam.K("tap İlgi/İlişki");
                Assert.Contains("lsvIlgiler: (liste, 2 satır)", ekran);
                Assert.Contains("0: Sayı : 2026/70 Tarih : 28.11.2026 | Konu : Önceki alım yazısı", ekran);
            }
        }
    }
}
