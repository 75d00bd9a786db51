// A small working replacement of the EBYSNet server (the real one can't be had here), written
// from the app's calls. State in memory, seeded from veri.json; each call reads and changes it.
// The SMS gateway is not rebuilt: each code sent is written to standard output.
// Start: dotnet run --project stubs/EbysNetServer -- --urls http://127.0.0.1:5080
using System.Security.Cryptography;
using System.Text;
using EbysNetMobile.Models;
using EbysNetMobile.Siniflar;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EbysNetServer
{
    /// <summary>A refusal: the call fails with this message.</summary>
    public class Red : Exception
    {
        public Red(string mesaj) : base(mesaj) { }
    }

    public partial class Sunucu
    {
        readonly object kilit = new object();
        readonly Dictionary<string, Oturum> oturumlar = new Dictionary<string, Oturum>();
        readonly Veri veri;

        public Sunucu(string veriDosyasi)
        {
            veri = JsonConvert.DeserializeObject<Veri>(File.ReadAllText(veriDosyasi));
        }

        public static void Main(string[] args)
        {
            Olustur(args).Run();
        }

        /// <summary>Builds the web app; its address comes from --urls.</summary>
        public static WebApplication Olustur(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            var sunucu = new Sunucu(Path.Combine(AppContext.BaseDirectory, "veri.json"));
            app.MapPost("/api/Mobil/{islem}", async (string islem, HttpRequest istek) =>
            {
                string govde = await new StreamReader(istek.Body).ReadToEndAsync();
                var (durum, cevap) = sunucu.Isle(islem, govde);
                return Results.Content(JsonConvert.SerializeObject(cevap), "application/json", Encoding.UTF8, durum);
            });
            return app;
        }

        public static string Adres(WebApplication app) => app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();

        public (int, ResponseModel) Isle(string islem, string govde)
        {
            lock (kilit)
            {
                try
                {
                    if (islem == "Login")
                        return (200, Basarili(Login(JsonConvert.DeserializeObject<GirisRequestModel>(govde))));
                    var istek = JsonConvert.DeserializeObject<RequestModel>(govde);
                    var b = Dogrula(istek);
                    if (b == null)
                        return (401, new ResponseModel { Success = false, Message = "Oturumunuz geçersiz. Lütfen yeniden giriş yapınız." });
                    return (200, Basarili(Cagir(islem, b, istek.Data as JObject ?? new JObject())));
                }
                catch (Red red)
                {
                    return (200, new ResponseModel { Success = false, Message = red.Message });
                }
            }
        }

        static ResponseModel Basarili(object data) => new ResponseModel { Success = true, Data = data };

        object Cagir(string islem, Baglam b, JObject d)
        {
            string s(string ad) => (string)d[ad];
            switch (islem)
            {
                case "VekaletGeriAl": return VekaletGeriAl(b, s("vekaletID"));
                case "AnasayfaVerileriniGetir": return Listele(b, 0);
                case "EvraklarimGetir": return Listele(b, (int)d["tur"]);
                case "BelgeDetayGetir": return BelgeDetay(b, s("evrakID"));
                case "EvrakIslemleriGetir": return Islemler(b, s("evrakID"));
                case "BelgeImajGetir": return Imaj(b, s("imajID"));
                case "EvrakNotlariGetir": return Eristir(b, s("evrakID")).Notlar;
                case "HavaleGecmisiGetir": return veri.Havaleler.Where(h => h.EvrakID == Eristir(b, s("evrakID")).ID).ToList();
                case "IlgiIliskiGetir":
                    var ie = Eristir(b, s("evrakID"));
                    return new IlgiIliski { Ilgiler = ie.Ilgiler, Iliskiler = ie.Iliskiler };
                case "HavaleOncesiIslem": return HavaleOncesi(b, s("evrakID"));
                case "VekaletKullaniciAra": return new KullaniciListesi { Kullanicilar = KullaniciAra(b, s("text")) };
                case "KullaniciGetirBirimIDIle":
                    var birim = veri.Birimler.FirstOrDefault(x => x.ID == s("birimID"));
                    return birim?.TeslimAlanProfilID == null ? null : ProfilKullanici(birim.TeslimAlanProfilID);
                case "HavaleEt": return HavaleEt(b, d.ToObject<HavaleModel>());
                case "EImzaDosyaIcerikleriGetir": return DosyaIcerikleri(ImzalamaBul(b, s("eImzaUrl")));
                case "ImzaListesi": return ImzaListesi(b, s("evrakBilgisi"));
                case "MobilImza": return MobilImza(b, s("eImzaUrl"), s("telefon"));
                case "EImzaKaydet": return EImzaKaydet(b, s("imza"));
                case "TeslimAl": TeslimAl(b, s("evrakID")); return null;
                case "TakipEt": TakipEt(b, s("evrakID")); return null;
                case "YetkiliArsivler": return YetkiliArsivler(b).Select(a => new ArsivModel { ID = a.ID, Adi = a.Adi }).ToList();
                case "ArsiveKaldir": ArsiveKaldir(b, s("evrakID"), s("arsivID"), s("kaldirmaNedeni"), s("aciklama")); return null;
                case "GeriGonder": GeriGonder(b, s("evrakID"), s("aciklama")); return null;
                case "YenidenBaslat": YenidenBaslat(b, s("evrakID"), s("aciklama")); return null;
                case "KoordinasyonIsle": return KoordinasyonIsle(b, s("evrakID"), s("aciklama"), s("tip"));
                case "KullaniciProfilleriniGetir": return KullaniciProfilleri(b, s("kullaniciID"));
                case "VekaletVer": return VekaletVer(b, s("vekilKullaniciID"), s("vekilKullaniciProfilID"), (DateTime)d["basTarih"], (DateTime)d["bitTarih"], s("profilIdler"));
                case "AlternatifProfileGec": return ProfileGec(b, s("kullaniciID"), s("profilID"), s("tip"));
            }
            throw new Red("Bilinmeyen işlem: " + islem);
        }

        // ---- Identity ----

        /// <summary>Who calls, and as whom: the signed-in user, the profile worked as, its unit.</summary>
        public class Baglam
        {
            public KullaniciKaydi Kullanici;
            public Oturum Oturum;
            public string ProfilID => Oturum.ProfilID;
            public string BirimID;
        }

        KullaniciKaydi Kimlik(string kullaniciAdi, string sifre)
        {
            var kullanici = veri.Kullanicilar.FirstOrDefault(k => k.KullaniciAdi == kullaniciAdi);
            if (kullanici == null || string.IsNullOrEmpty(sifre))
                return null;
            try
            {
                return Utils.Kullan(sifre) == kullanici.Sifre ? kullanici : null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts the credentials, and the account acted for: the user's own, or the proxy giver's
        /// while that proxy is in force.
        /// </summary>
        Baglam Dogrula(RequestModel istek)
        {
            var kullanici = Kimlik(istek.KullaniciAdi, istek.KullaniciSifre);
            if (kullanici == null || !oturumlar.TryGetValue(kullanici.ID, out var oturum))
                return null;
            string beklenen = oturum.VekaletVerenID ?? kullanici.ID;
            if (istek.KullaniciID != beklenen)
                return null;
            if (oturum.VekaletVerenID != null && !veri.Vekaletler.Any(v => v.Gecerli && v.VerenKullaniciID == oturum.VekaletVerenID && v.VekilKullaniciID == kullanici.ID))
                return null;
            return new Baglam { Kullanici = kullanici, Oturum = oturum, BirimID = ProfilBirimi(oturum.ProfilID) };
        }

        KullaniciKaydi ProfilSahibi(string profilID) => veri.Kullanicilar.FirstOrDefault(k => k.Profiller.Any(p => p.ID == profilID));

        string ProfilBirimi(string profilID) => ProfilSahibi(profilID)?.Profiller.First(p => p.ID == profilID).BirimID;

        string BirimAdi(string birimID) => veri.Birimler.FirstOrDefault(x => x.ID == birimID)?.Adi;

        Kullanici ProfilKullanici(string profilID)
        {
            var k = ProfilSahibi(profilID);
            return new Kullanici { ID = k.ID, AdiSoyadi = k.AdiSoyadi, BirimAdi = BirimAdi(ProfilBirimi(profilID)), KullaniciProfilID = profilID, TelefonNo2 = k.Telefon };
        }

        // ---- Sign in, profiles and proxies ----

        GirisModel Login(GirisRequestModel istek)
        {
            var kullanici = Kimlik(istek.kullaniciAdi, istek.sifre);
            if (kullanici == null)
                return new GirisModel();
            oturumlar[kullanici.ID] = new Oturum { ProfilID = kullanici.Profiller[0].ID };
            var model = GirisModeli(kullanici, oturumlar[kullanici.ID]);
            model.SmsSifre = "-1";
            if (kullanici.SmsKontrolu)
            {
                model.SmsSifre = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
                Console.WriteLine("SMS " + kullanici.Telefon + ": " + model.SmsSifre);
            }
            return model;
        }

        GirisModel GirisModeli(KullaniciKaydi kullanici, Oturum oturum)
        {
            var verilen = veri.Vekaletler.FirstOrDefault(v => v.Gecerli && v.VerenKullaniciID == kullanici.ID);
            var kisi = oturum.VekaletVerenID == null ? kullanici : veri.Kullanicilar.First(k => k.ID == oturum.VekaletVerenID);
            var model = new GirisModel
            {
                kullanici = ProfilKullanici(oturum.ProfilID),
                aktifKullaniciHesaplar = kullanici.Profiller.Select(p => Hesap(kullanici, p.ID)).ToList(),
                aktifKullaniciVekaletEdilenler = veri.Vekaletler.Where(v => v.Gecerli && v.VekilKullaniciID == kullanici.ID)
                    .SelectMany(v => v.Profiller.Select(p =>
                    {
                        var hesap = Hesap(veri.Kullanicilar.First(k => k.ID == v.VerenKullaniciID), p);
                        hesap.VekaletVerildigiTarihText = v.BasTarih.ToString("dd.MM.yyyy HH:mm");
                        hesap.VekaletAlindigiTarihText = v.BitTarih.ToString("dd.MM.yyyy HH:mm");
                        hesap.Vekaletdenmi = "1";
                        return hesap;
                    })).ToList(),
            };
            model.kullanici.Base64Resim = kisi.Resim;
            model.kullanici.SID = kullanici.ID;
            model.kullanici.VerilenVekaletID = verilen?.ID;
            model.kullanici.VerilenVekaletAdiSoyadi = verilen == null ? null : veri.Kullanicilar.First(k => k.ID == verilen.VekilKullaniciID).AdiSoyadi;
            model.kullanici.VekilKullaniciID = oturum.VekaletVerenID == null ? null : kullanici.ID;
            return model;
        }

        AktifKullaniciProfil Hesap(KullaniciKaydi k, string profilID) => new AktifKullaniciProfil
        {
            ID = k.ID, KullaniciAdi = k.KullaniciAdi, Adi = k.Adi, Soyadi = k.Soyadi, UnvanAd = k.Unvan, ProfilResmi = k.Resim,
            KullaniciProfilID = profilID, BirimID = ProfilBirimi(profilID), BirimAdi = BirimAdi(ProfilBirimi(profilID)), Vekaletdenmi = "0",
        };

        int VekaletGeriAl(Baglam b, string vekaletID)
        {
            var vekalet = veri.Vekaletler.FirstOrDefault(v => v.ID == vekaletID && v.VerenKullaniciID == b.Kullanici.ID && v.Gecerli);
            if (vekalet == null)
                throw new Red("Geri alınacak vekalet bulunamadı.");
            vekalet.GeriAlindi = true;
            return 1;
        }

        List<KullaniciProfil> KullaniciProfilleri(Baglam b, string kullaniciID)
        {
            if (kullaniciID != b.Kullanici.ID)
                throw new Red("Başka bir kullanıcının profilleri getirilemez.");
            return b.Kullanici.Profiller.Select(p => new KullaniciProfil { ID = p.ID, KullaniciID = b.Kullanici.ID, BirimID = p.BirimID, BirimAdi = BirimAdi(p.BirimID) }).ToList();
        }

        int VekaletVer(Baglam b, string vekilID, string vekilProfilID, DateTime bas, DateTime bit, string profilIdler)
        {
            var profiller = (profilIdler ?? "").Split('-', StringSplitOptions.RemoveEmptyEntries).ToList();
            if (vekilID == b.Kullanici.ID || ProfilSahibi(vekilProfilID)?.ID != vekilID)
                throw new Red("Vekil kullanıcı geçersiz.");
            if (profiller.Count == 0 || profiller.Any(p => b.Kullanici.Profiller.All(x => x.ID != p)))
                throw new Red("Profil seçimi geçersiz.");
            if (bit <= bas || bit <= DateTime.Now)
                throw new Red("Vekalet tarihleri geçersiz.");
            if (veri.Vekaletler.Any(v => v.Gecerli && v.VerenKullaniciID == b.Kullanici.ID))
                throw new Red("Verilmiş aktif bir vekaletiniz var.");
            veri.Vekaletler.Add(new Vekalet
            {
                ID = (veri.Vekaletler.Count + 1).ToString(), VerenKullaniciID = b.Kullanici.ID, VekilKullaniciID = vekilID,
                VekilProfilID = vekilProfilID, BasTarih = bas, BitTarih = bit, Profiller = profiller,
            });
            return 1;
        }

        /// <summary>"0" another own profile, "1" acting for a proxy giver, "2" back to one's own account.</summary>
        GirisModel ProfileGec(Baglam b, string kullaniciID, string profilID, string tip)
        {
            var oturum = b.Oturum;
            if (tip == "0" && b.Kullanici.Profiller.Any(p => p.ID == profilID))
                oturumlar[b.Kullanici.ID] = new Oturum { ProfilID = profilID };
            else if (tip == "1" && veri.Vekaletler.Any(v => v.Gecerli && v.VerenKullaniciID == kullaniciID && v.VekilKullaniciID == b.Kullanici.ID && v.Profiller.Contains(profilID)))
                oturumlar[b.Kullanici.ID] = new Oturum { ProfilID = profilID, VekaletVerenID = kullaniciID };
            else if (tip == "2")
                oturumlar[b.Kullanici.ID] = new Oturum { ProfilID = b.Kullanici.Profiller[0].ID };
            else
                throw new Red("Bu hesaba geçilemez.");
            return GirisModeli(b.Kullanici, oturumlar[b.Kullanici.ID]);
        }

        List<Kullanici> KullaniciAra(Baglam b, string metin) => veri.Kullanicilar
            .Where(k => k.ID != b.Kullanici.ID && k.AdiSoyadi.Contains(metin ?? "", StringComparison.CurrentCultureIgnoreCase))
            .SelectMany(k => k.Profiller.Select(p => ProfilKullanici(p.ID))).ToList();
    }
}
