// Part of the EBYSNet server replacement: the documents, who holds them, and what is done to them.
using System.Security.Cryptography;
using System.Text;
using EbysNetMobile.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EbysNetServer
{
    public partial class Sunucu
    {
        static string Simdi => DateTime.Now.ToString("dd.MM.yyyy HH:mm");

        IEnumerable<Zimmet> Benim(Baglam b) => veri.Zimmetler.Where(z => z.ProfilID == b.ProfilID || (z.Liste == 6 && z.BirimID == b.BirimID));

        Zimmet Zimmetim(Baglam b, string evrakID, int liste) =>
            veri.Zimmetler.FirstOrDefault(z => z.EvrakID == evrakID && z.Liste == liste && (liste == 6 ? z.BirimID == b.BirimID : z.ProfilID == b.ProfilID));

        /// <summary>The document, when the profile or its unit holds it.</summary>
        Evrak Eristir(Baglam b, string evrakID)
        {
            if (!Benim(b).Any(z => z.EvrakID == evrakID))
                throw new Red("Bu belgeyi görme yetkiniz yok.");
            return veri.Evraklar.First(e => e.ID == evrakID);
        }

        // ---- Lists and reading ----

        AnaSayfaModel Listele(Baglam b, int tur)
        {
            var benim = Benim(b).ToList();
            IEnumerable<Zimmet> secilen;
            switch (tur)
            {
                case 0: secilen = benim; break;
                case 4: secilen = benim.Where(z => z.CevapTarihi != null); break;
                case 2: case 3: case 5: case 6: secilen = benim.Where(z => z.Liste == tur); break;
                default: throw new Red("Bilinmeyen liste.");
            }
            string say(int liste) => benim.Count(z => z.Liste == liste).ToString();
            return new AnaSayfaModel
            {
                BildirimSayi = new BildirimSayi
                {
                    GelenBelgeler = say(2), ImzaBekleyenler = say(3), KoordinasyonBekleyenler = say(5), BirimimdeBekleyenler = say(6),
                    SureliBelgeler = benim.Count(z => z.CevapTarihi != null).ToString(), ImhaSuresiGelenler = "0",
                },
                SonIslemler = secilen.OrderByDescending(z => z.Tarih).Select(z =>
                {
                    var e = veri.Evraklar.First(x => x.ID == z.EvrakID);
                    var gonderen = z.GonderenProfilID == null ? null : ProfilSahibi(z.GonderenProfilID);
                    return new SonIslemEvrak
                    {
                        EvrakID = e.ID, SayiText = e.Sayi ?? "Referans No: " + e.ID, Konu = e.Konu, Ozet = e.Konu,
                        HavaleTarihi = z.Tarih.ToString("dd.MM.yyyy HH:mm"), TextAlanGonderen = gonderen?.AdiSoyadi,
                        TextAlanGonderenBirim = BirimAdi(ProfilBirimi(z.GonderenProfilID)), Resim = gonderen?.Resim,
                        GeldigiYerText = e.GeldigiYer, OncelikRenk = e.Oncelik == "Acil" ? "#fdd8d3" : "#ffffff", CevapTarihi = z.CevapTarihi,
                    };
                }).ToList(),
            };
        }

        bool KoordinasyonOnayinda(string evrakID) => veri.Zimmetler.Any(z => z.EvrakID == evrakID && z.Liste == 5);

        EvrakBilgiHakkinda BelgeDetay(Baglam b, string evrakID)
        {
            if (!Benim(b).Any(z => z.EvrakID == evrakID))
                return new EvrakBilgiHakkinda();
            var e = veri.Evraklar.First(x => x.ID == evrakID);
            return new EvrakBilgiHakkinda
            {
                EvrakID = e.ID, Sayi = e.Sayi, Tarih = e.Tarih, Aciklama = e.Konu, SDP = e.KonuKodu, EvrakTuruText = e.Turu,
                GelenGidenIC = e.GelenGidenIc, GizlilikText = e.Gizlilik, OncelikText = e.Oncelik, GeldigiYer = e.GeldigiYer,
                HazirlayanBirim = e.HazirlayanBirim, ImzaBirimi = e.ImzaBirimi, AkisAdi = e.AkisAdi, IlkResim = e.Sayfalar[0],
                Thumblar = e.Sayfalar.Select((_, i) => new EvrakImaj { ID = e.ID + "-" + i, Index = i.ToString(), Adi = "Sayfa " + (i + 1) }).ToList(),
                KoordinasyonOnayinda = KoordinasyonOnayinda(e.ID) ? "1" : "0",
            };
        }

        string Imaj(Baglam b, string imajID)
        {
            var parcalar = (imajID ?? "").Split('-');
            var e = Eristir(b, parcalar[0]);
            int sira = parcalar.Length == 2 && int.TryParse(parcalar[1], out int i) ? i : -1;
            if (sira < 0 || sira >= e.Sayfalar.Count)
                throw new Red("Sayfa bulunamadı.");
            return e.Sayfalar[sira];
        }

        /// <summary>What the profile may do with the document, from the lists it holds it in.</summary>
        EvrakIslemleri Islemler(Baglam b, string evrakID)
        {
            string v(bool deger) => deger ? "True" : "False";
            var e = veri.Evraklar.FirstOrDefault(x => x.ID == evrakID);
            var liste2 = Zimmetim(b, evrakID, 2);
            var liste3 = Zimmetim(b, evrakID, 3);
            bool kendisinde = Benim(b).Any(z => z.EvrakID == evrakID && z.Liste != 6);
            return new EvrakIslemleri
            {
                HavaleEt = v(liste2 != null || liste3 != null),
                EvrakAl = v(Zimmetim(b, evrakID, 6) != null),
                TakibeAl = v(kendisinde),
                ArsiveKaldir = v(liste2 != null),
                GeriGonder = v(liste2?.GonderenProfilID != null),
                YenidenBaslat = v(liste3 != null && e.IsAkisi.Count > 0),
                Koordinasyon = v(Zimmetim(b, evrakID, 5) != null),
                NotEkle = "False", TaslakOlarakKopyala = "False", Sil = "False", Guncelle = "False", CevapYaz = "False", TakiptenCikar = "False",
            };
        }

        // ---- Forwarding ----

        HavaleBirimKullanici Satir(string yer, bool secili)
        {
            var tur = yer.Split(':');
            if (tur[0] == "B")
                return new HavaleBirimKullanici { BirimID = tur[1], BirimAdi = BirimAdi(tur[1]), GorunenText = BirimAdi(tur[1]), KullaniciID = "", KullaniciProfilID = "", Secili = secili ? "True" : "False", Secilebilir = "True", IsAkisIslemId = "0" };
            var k = ProfilKullanici(tur[1]);
            return new HavaleBirimKullanici { BirimID = ProfilBirimi(tur[1]), BirimAdi = "", GorunenText = k.AdiSoyadi, KullaniciID = k.ID, KullaniciProfilID = tur[1], Secili = secili ? "True" : "False", Secilebilir = "True", IsAkisIslemId = "0" };
        }

        HavaleIslem HavaleOncesi(Baglam b, string evrakID)
        {
            var e = Eristir(b, evrakID);
            bool imza = Zimmetim(b, evrakID, 3) != null;
            var secili = new List<string>();
            if (imza)
                secili = e.Adim + 1 < e.IsAkisi.Count ? new List<string> { "K:" + e.IsAkisi[e.Adim + 1] } : e.Dagitim;
            var yerler = veri.Birimler.SelectMany(x => new[] { "B:" + x.ID }.Concat(veri.Kullanicilar.SelectMany(k => k.Profiller)
                .Where(p => p.BirimID == x.ID && p.ID != b.ProfilID).Select(p => "K:" + p.ID))).ToList();
            // Suggested: the last two colleagues this profile forwarded to.
            var oneriler = Enumerable.Reverse(veri.Havaleler).Where(h => h.GonderenProfilID == b.ProfilID && h.AlanProfilID != null && h.AlanProfilID != b.ProfilID)
                .Select(h => h.AlanProfilID).Distinct().Take(2).ToList();
            var zimmet = veri.Zimmetler.Where(z => z.EvrakID == evrakID).ToList();
            return new HavaleIslem
            {
                EvrakID = e.ID, EvrakSayi = e.Sayi, EvrakTarih = e.Tarih, HavaleEtButonuGorevi = imza ? "1" : "0",
                HavaleBirimKullanicilar = yerler.Select(y => Satir(y, secili.Contains(y))).ToList(),
                HavaleOnerileri = imza ? new List<HavaleBirimKullanici>() : oneriler.Select(p => Satir("K:" + p, false)).ToList(),
                ZimmettekiKullanicilar = zimmet.Where(z => z.ProfilID != null).Select(z => z.ProfilID).ToList(),
                ZimmettekiBirimler = zimmet.Where(z => z.BirimID != null).Select(z => z.BirimID).ToList(),
                KullaniciTipi = b.Kullanici.KullaniciTipi, IsAkisID = e.IsAkisi.Count > 0 ? e.IsAkisID : "-1",
            };
        }

        string AdSoyad(string profilID) => ProfilSahibi(profilID)?.AdiSoyadi;

        void Gecmis(Evrak e, string gonderenProfil, string alanProfil, string alanBirim, string havaleNotu, string genelNot = null, string arsivNotu = null)
        {
            veri.Havaleler.Add(new HavaleKaydi
            {
                EvrakID = e.ID, GonderenProfilID = gonderenProfil, AlanProfilID = alanProfil, GonderenKisi = AdSoyad(gonderenProfil), GonderenBirim = BirimAdi(ProfilBirimi(gonderenProfil)),
                AlanKisi = alanProfil == null ? null : AdSoyad(alanProfil), AlanBirim = BirimAdi(alanBirim ?? ProfilBirimi(alanProfil)),
                HavaleTarihi = Simdi, HavaleNotu = havaleNotu, GenelNot = genelNot, ArsivNotu = arsivNotu,
            });
        }

        void NotEkle(Baglam b, Evrak e, string turu, string aciklama)
        {
            if (!string.IsNullOrEmpty(aciklama))
                e.Notlar.Add(new EvrakNot { EkleyenAdiSoyadi = AdSoyad(b.ProfilID), EkleyenBirimAdi = BirimAdi(b.BirimID), TuruMetin = turu, Aciklama = aciklama, Tarih = Simdi });
        }

        /// <summary>Hands the document to each target: a user's list, or a unit's list 6.</summary>
        void Gonder(Baglam b, Evrak e, List<HavaleYeri> yerler, int liste, string genelNot)
        {
            foreach (var yer in yerler)
            {
                bool birim = yer.HavaleTipi == "B";
                veri.Zimmetler.Add(new Zimmet
                {
                    EvrakID = e.ID, ProfilID = birim ? null : yer.ID, BirimID = birim ? yer.ID : null, Liste = birim ? 6 : liste,
                    GonderenProfilID = b.ProfilID, Tarih = DateTime.Now, CevapTarihi = DateTime.TryParse(yer.CevapTarihi, out var t) ? t : (DateTime?)null,
                });
                Gecmis(e, b.ProfilID, birim ? null : yer.ID, birim ? yer.ID : null, yer.OzelNot, genelNot);
            }
            NotEkle(b, e, "Genel Not", genelNot);
        }

        EvrakHavaleIslemModel HavaleEt(Baglam b, HavaleModel model)
        {
            var e = Eristir(b, model.EvrakID);
            if (model.HavaleYerleri == null || model.HavaleYerleri.Count == 0)
                throw new Red("Havale edecek yer seçilmedi.");
            if (model.HavaleEtButonuGorevi == "1")
            {
                if (Zimmetim(b, e.ID, 3) == null)
                    throw new Red("Belge imza listenizde değil.");
                var imzalama = YeniImzalama(b, e, false);
                imzalama.Yerler = model.HavaleYerleri;
                imzalama.GenelNot = model.GenelNot;
                return new EvrakHavaleIslemModel { HavaleVeyaImza = "I", EImzaUrl1 = "EImza", EImzaUrl2 = imzalama.ID };
            }
            var zimmet = Zimmetim(b, e.ID, 2) ?? throw new Red("Belge havale listenizde değil.");
            veri.Zimmetler.Remove(zimmet);
            Gonder(b, e, model.HavaleYerleri, 2, model.GenelNot);
            return new EvrakHavaleIslemModel { HavaleVeyaImza = "H" };
        }

        // ---- Signing ----

        Imzalama YeniImzalama(Baglam b, Evrak e, bool koordinasyon)
        {
            veri.Imzalamalar.RemoveAll(i => i.EvrakID == e.ID && i.ProfilID == b.ProfilID);
            var imzalama = new Imzalama { ID = "IMZ" + (veri.Imzalamalar.Count + 1) + e.ID, EvrakID = e.ID, ProfilID = b.ProfilID, KullaniciID = b.Kullanici.ID, Koordinasyon = koordinasyon, Yerler = new List<HavaleYeri>() };
            veri.Imzalamalar.Add(imzalama);
            return imzalama;
        }

        Imzalama ImzalamaBul(Baglam b, string id) =>
            veri.Imzalamalar.FirstOrDefault(i => i.ID == id && i.KullaniciID == b.Kullanici.ID) ?? throw new Red("İmzalama bulunamadı.");

        static string DosyaAdi(int i) => i == 0 ? "Üst Yazı" : "Ek-" + i;

        EImzaDosyaIcerik DosyaIcerikleri(Imzalama imzalama)
        {
            var e = veri.Evraklar.First(x => x.ID == imzalama.EvrakID);
            var siralar = Enumerable.Range(0, e.Sayfalar.Count).ToList();
            return new EImzaDosyaIcerik
            {
                evrakBilgileri = siralar.Select(i => imzalama.ID + "/" + i).ToList(),
                evrakImzalanacak = siralar.Select(_ => "True").ToList(),
                evrakAdlari = siralar.Select(DosyaAdi).ToList(),
                evraklarStr = e.Sayfalar.ToList(),
                evraklar = siralar.Select(i => e.ID + "-" + i).ToList(),
                EImzaUrl1 = "EImza", EImzaUrl2 = imzalama.ID,
            };
        }

        List<string> ImzaListesi(Baglam b, string evrakBilgisi)
        {
            var parcalar = (evrakBilgisi ?? "").Split('/');
            var imzalama = ImzalamaBul(b, parcalar[0]);
            int dosya = int.Parse(parcalar[1]);
            return veri.Evraklar.First(x => x.ID == imzalama.EvrakID).Imzalar.Where(i => i.Dosya == dosya)
                .Select(i => i.Imzalayan + " - " + i.Tarih + " (" + i.Turu + ")").ToList();
        }

        /// <summary>The signature the signing app makes of a file for the signer's phone.</summary>
        public static string ImzaDegeri(string dosyaIcerigi, string telefon)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(dosyaIcerigi + "|" + telefon)));
        }

        string MobilImza(Baglam b, string eImzaUrl, string telefon)
        {
            var imzalama = ImzalamaBul(b, eImzaUrl);
            string kayitli = b.Kullanici.Telefon;
            if (string.IsNullOrEmpty(kayitli) || kayitli != telefon)
                throw new Red("Telefon numarası imzalayan kullanıcıya kayıtlı değil.");
            Tamamla(b, imzalama, "Mobil İmza");
            return "ok";
        }

        object EImzaKaydet(Baglam b, string imza)
        {
            var dosya = JObject.Parse(imza);
            var imzalama = ImzalamaBul(b, (string)dosya["EImzaUrl2"]);
            var icerik = DosyaIcerikleri(imzalama);
            var imzalar = dosya["Imzalar"].ToObject<List<JObject>>();
            for (int i = 0; i < icerik.evrakBilgileri.Count; i++)
            {
                var verilen = imzalar.FirstOrDefault(x => (string)x["Dosya"] == icerik.evrakBilgileri[i]);
                if (verilen == null || (string)verilen["Imza"] != ImzaDegeri(icerik.evraklarStr[i], ProfilSahibi(b.ProfilID).Telefon))
                    throw new Red(icerik.evrakAdlari[i] + " imzası doğrulanamadı.");
            }
            Tamamla(b, imzalama, "E-İmza");
            return null;
        }

        /// <summary>
        /// Records the signature on each file, then sends the document on: to the next step of its
        /// workflow, or (numbered if it had no number) to its targets; a coordination is closed.
        /// </summary>
        void Tamamla(Baglam b, Imzalama imzalama, string turu)
        {
            var e = veri.Evraklar.First(x => x.ID == imzalama.EvrakID);
            for (int i = 0; i < e.Sayfalar.Count; i++)
                e.Imzalar.Add(new Imza { Dosya = i, Imzalayan = AdSoyad(b.ProfilID), Tarih = Simdi, Turu = turu });
            veri.Imzalamalar.Remove(imzalama);
            if (imzalama.Koordinasyon)
            {
                veri.Zimmetler.RemoveAll(z => z.EvrakID == e.ID && z.Liste == 5 && z.ProfilID == b.ProfilID);
                Gecmis(e, b.ProfilID, null, null, "Koordinasyon onaylandı (" + turu + ")");
                return;
            }
            veri.Zimmetler.RemoveAll(z => z.EvrakID == e.ID && z.Liste == 3 && z.ProfilID == b.ProfilID);
            bool sonAdim = e.Adim + 1 >= e.IsAkisi.Count;
            if (!sonAdim)
                e.Adim++;
            else if (e.Sayi == null)
                e.Sayi = DateTime.Now.Year + "/" + (++veri.SonSayi);
            Gonder(b, e, imzalama.Yerler, sonAdim ? 2 : 3, imzalama.GenelNot);
        }

        // ---- Actions ----

        void TeslimAl(Baglam b, string evrakID)
        {
            var zimmet = Zimmetim(b, evrakID, 6) ?? throw new Red("Belge biriminizde bekleyen belgeler arasında değil.");
            veri.Zimmetler.Remove(zimmet);
            veri.Zimmetler.Add(new Zimmet { EvrakID = evrakID, ProfilID = b.ProfilID, Liste = 2, GonderenProfilID = zimmet.GonderenProfilID, Tarih = DateTime.Now, CevapTarihi = zimmet.CevapTarihi });
            Gecmis(veri.Evraklar.First(x => x.ID == evrakID), b.ProfilID, b.ProfilID, null, "Birimden teslim alındı.");
        }

        void TakipEt(Baglam b, string evrakID)
        {
            Eristir(b, evrakID);
            string anahtar = b.ProfilID + ":" + evrakID;
            if (veri.Takipler.Contains(anahtar))
                throw new Red("Belge zaten takibinizde.");
            veri.Takipler.Add(anahtar);
        }

        IEnumerable<ArsivKaydi> YetkiliArsivler(Baglam b) => veri.Arsivler.Where(a => a.BirimID == null || a.BirimID == b.BirimID);

        void ArsiveKaldir(Baglam b, string evrakID, string arsivID, string neden, string aciklama)
        {
            var e = Eristir(b, evrakID);
            var arsiv = YetkiliArsivler(b).FirstOrDefault(a => a.ID == arsivID) ?? throw new Red("Bu arşive kaldırma yetkiniz yok.");
            if (string.IsNullOrEmpty(aciklama))
                throw new Red("Açıklama giriniz.");
            string[] nedenler = { "Bilgi Alındı", "Gereği Yapıldı", "İptal Edildi", "Diğer" };
            int sira = int.TryParse(neden, out int n) && n >= 0 && n < nedenler.Length ? n : 0;
            veri.Zimmetler.RemoveAll(z => z.EvrakID == evrakID && z.ProfilID == b.ProfilID);
            Gecmis(e, b.ProfilID, null, null, null, null, arsiv.Adi + " arşivine kaldırıldı (" + nedenler[sira] + "): " + aciklama);
        }

        void GeriGonder(Baglam b, string evrakID, string aciklama)
        {
            var zimmet = Zimmetim(b, evrakID, 2);
            if (zimmet?.GonderenProfilID == null)
                throw new Red("Belge iade edilemez.");
            var e = veri.Evraklar.First(x => x.ID == evrakID);
            veri.Zimmetler.Remove(zimmet);
            veri.Zimmetler.Add(new Zimmet { EvrakID = evrakID, ProfilID = zimmet.GonderenProfilID, Liste = 2, GonderenProfilID = b.ProfilID, Tarih = DateTime.Now });
            Gecmis(e, b.ProfilID, zimmet.GonderenProfilID, null, "İade: " + aciklama);
            NotEkle(b, e, "İade Notu", aciklama);
        }

        void YenidenBaslat(Baglam b, string evrakID, string aciklama)
        {
            var e = veri.Evraklar.First(x => x.ID == evrakID);
            if (Zimmetim(b, evrakID, 3) == null || e.IsAkisi.Count == 0)
                throw new Red("Belge yeniden başlatılamaz.");
            veri.Zimmetler.RemoveAll(z => z.EvrakID == evrakID && z.Liste == 3);
            e.Adim = 0;
            veri.Zimmetler.Add(new Zimmet { EvrakID = evrakID, ProfilID = e.IsAkisi[0], Liste = 3, GonderenProfilID = b.ProfilID, Tarih = DateTime.Now });
            Gecmis(e, b.ProfilID, e.IsAkisi[0], null, "Yeniden başlatıldı: " + aciklama);
            NotEkle(b, e, "Yeniden Başlatma", aciklama);
        }

        /// <summary>tip "2" rejects: the document goes back to who asked. tip "1" approves, or opens a signing.</summary>
        EvrakHavaleIslemModel KoordinasyonIsle(Baglam b, string evrakID, string aciklama, string tip)
        {
            var zimmet = Zimmetim(b, evrakID, 5) ?? throw new Red("Belge koordinasyon listenizde değil.");
            var e = veri.Evraklar.First(x => x.ID == evrakID);
            if (tip == "2")
            {
                veri.Zimmetler.Remove(zimmet);
                veri.Zimmetler.Add(new Zimmet { EvrakID = evrakID, ProfilID = zimmet.GonderenProfilID, Liste = 2, GonderenProfilID = b.ProfilID, Tarih = DateTime.Now });
                Gecmis(e, b.ProfilID, zimmet.GonderenProfilID, null, "Koordinasyon reddedildi: " + aciklama);
                NotEkle(b, e, "Koordinasyon Red", aciklama);
                return null;
            }
            NotEkle(b, e, "Koordinasyon Onay", aciklama);
            if (zimmet.ImzayaGider)
            {
                var imzalama = YeniImzalama(b, e, true);
                return new EvrakHavaleIslemModel { HavaleVeyaImza = "I", EImzaUrl1 = "EImza", EImzaUrl2 = imzalama.ID };
            }
            veri.Zimmetler.Remove(zimmet);
            Gecmis(e, b.ProfilID, null, null, "Koordinasyon onaylandı: " + aciklama);
            return new EvrakHavaleIslemModel { HavaleVeyaImza = "H" };
        }
    }
}
