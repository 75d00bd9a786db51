/*
 * Login stores the user name and the transformed password in static fields and posts them itself.
 * Every later call goes through Islem, which wraps the arguments as Data in a RequestModel along
 * with the logged-in user's ID and those stored credentials. Gonder then posts the request with
 * one HttpClient shared by all instances and unpacks the ResponseModel. Calls made before Login
 * therefore send null credentials. Callers get a single string either way and must tell Data JSON
 * apart from a server message themselves.
 */
using EbysNetMobile.Models;
using EbysNetMobile.Siniflar;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace EbysNetMobile.Sevices
{
    /// <summary>
    /// Client of the EBYSNet server. Each call posts JSON to App.IpAdres + "/api/Mobil/" + the
    /// call's name and returns the answer's Data as JSON text, or the server's message on failure.
    /// </summary>
    public class ServiceManager
    {
        static readonly HttpClient client = new HttpClient();

        // Every page news up its own manager, so the credentials given to Login are kept static.
        static string KullaniciAdi;
        static string KullaniciSifre;

        public async Task<string> Login(string kullaniciAdi, string sifre)
        {
            KullaniciAdi = kullaniciAdi;
            // The credentials are stored before the request goes out, so they stay in place for
            // later calls even when this login fails. The password is kept in the form
            // Utils.KullanGonder returns, not as the user typed it.
            KullaniciSifre = Utils.KullanGonder(sifre);
            // Unlike every other call, the login request is not wrapped in a RequestModel and
            // carries no user ID.
            return await Gonder("Login", new GirisRequestModel { islem = "Login", kullaniciAdi = KullaniciAdi, sifre = KullaniciSifre });
        }

        /// <summary>
        /// Anonymous objects serialize with the parameter names as JSON property names. For
        /// example, new { evrakID } becomes {"evrakID":"..."}, so renaming a parameter changes what
        /// the server receives.
        /// </summary>
        public Task<string> VekaletGeriAl(string vekaletID) => Islem("VekaletGeriAl", new { vekaletID });
        /// <summary>
        /// A null argument goes out as Data: null in the envelope.
        /// </summary>
        public Task<string> AnasayfaVerileriniGetir() => Islem("AnasayfaVerileriniGetir", null);
        public Task<string> EvraklarimGetir(int tur) => Islem("EvraklarimGetir", new { tur });
        public Task<string> BelgeDetayGetir(string evrakID) => Islem("BelgeDetayGetir", new { evrakID });
        public Task<string> EvrakIslemleriGetir(string evrakID) => Islem("EvrakIslemleriGetir", new { evrakID });
        public Task<string> EvrakNotlariGetir(string evrakID) => Islem("EvrakNotlariGetir", new { evrakID });
        public Task<string> HavaleGecmisiGetir(string evrakID) => Islem("HavaleGecmisiGetir", new { evrakID });
        public Task<string> IlgiIliskiGetir(string evrakID) => Islem("IlgiIliskiGetir", new { evrakID });
        public Task<string> HavaleOncesiIslem(string evrakID) => Islem("HavaleOncesiIslem", new { evrakID });
        public Task<string> VekaletKullaniciAra(string text) => Islem("VekaletKullaniciAra", new { text });
        public Task<string> KullaniciGetirBirimIDIle(string birimID) => Islem("KullaniciGetirBirimIDIle", new { birimID });
        public Task<string> HavaleEt(HavaleModel havaleModel) => Islem("HavaleEt", havaleModel);
        public Task<string> EImzaDosyaIcerikleriGetir(string eImzaUrl) => Islem("EImzaDosyaIcerikleriGetir", new { eImzaUrl });
        public Task<string> ImzaListesi(string evrakBilgisi) => Islem("ImzaListesi", new { evrakBilgisi });
        public Task<string> MobilImza(string eImzaUrl, string telefon) => Islem("MobilImza", new { eImzaUrl, telefon });
        public Task<string> EImzaKaydet(string imza) => Islem("EImzaKaydet", new { imza });
        public Task<string> TeslimAl(string evrakID) => Islem("TeslimAl", new { evrakID });
        public Task<string> TakipEt(string evrakID) => Islem("TakipEt", new { evrakID });
        public Task<string> YetkiliArsivler() => Islem("YetkiliArsivler", null);
        public Task<string> ArsiveKaldir(string evrakID, string arsivID, string kaldirmaNedeni, string aciklama) => Islem("ArsiveKaldir", new { evrakID, arsivID, kaldirmaNedeni, aciklama });
        public Task<string> GeriGonder(string evrakID, string aciklama) => Islem("GeriGonder", new { evrakID, aciklama });
        public Task<string> YenidenBaslat(string evrakID, string aciklama) => Islem("YenidenBaslat", new { evrakID, aciklama });
        public Task<string> KoordinasyonIsle(string evrakID, string aciklama, string tip) => Islem("KoordinasyonIsle", new { evrakID, aciklama, tip });
        public Task<string> KullaniciProfilleriniGetir(string kullaniciID) => Islem("KullaniciProfilleriniGetir", new { kullaniciID });
        public Task<string> VekaletVer(string kullaniciID, string vekilKullaniciID, string vekilKullaniciProfilID, DateTime basTarih, DateTime bitTarih, string profilIdler) => Islem("VekaletVer", new { kullaniciID, vekilKullaniciID, vekilKullaniciProfilID, basTarih, bitTarih, profilIdler });
        public Task<string> AlternatifProfileGec(string kullaniciID, string profilID, string tip) => Islem("AlternatifProfileGec", new { kullaniciID, profilID, tip });

        /// <summary>
        /// The page image is the Base64 text itself, not JSON.
        /// </summary>
        public async Task<string> BelgeImajGetir(string imajID)
        {
            string sonuc = await Islem("BelgeImajGetir", new { imajID });
            // Gonder serializes Data again, so Data that is a string comes back with quotes and
            // escapes; deserializing it restores the plain Base64 text. Text that does not start
            // with a quote, such as a server message, passes through unchanged, and so does null.
            return sonuc != null && sonuc.StartsWith("\"") ? JsonConvert.DeserializeObject<string>(sonuc) : sonuc;
        }

        Task<string> Islem(string metod, object data)
        {
            // If App.KullaniciGirisModel or its kullanici is null, KullaniciID is null instead of
            // an exception being thrown.
            return Gonder(metod, new RequestModel
            {
                KullaniciID = App.KullaniciGirisModel?.kullanici?.ID,
                KullaniciAdi = KullaniciAdi,
                KullaniciSifre = KullaniciSifre,
                Data = data
            });
        }

        async Task<string> Gonder(string metod, object istek)
        {
            var icerik = new StringContent(JsonConvert.SerializeObject(istek), Encoding.UTF8, "application/json");
            using (var cevap = await client.PostAsync(App.IpAdres + "/api/Mobil/" + metod, icerik))
            {
                string govde = await cevap.Content.ReadAsStringAsync();
                // The body is parsed as a ResponseModel whatever the status code. A body that is
                // not JSON makes DeserializeObject throw, and that exception reaches the caller,
                // just as a failed request from PostAsync does.
                ResponseModel sonuc = JsonConvert.DeserializeObject<ResponseModel>(govde);
                if (cevap.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 marks the app as logged out before returning the server's message,
                    // which is null when the body gave none.
                    App.IsLogin = false;
                    return sonuc?.Message;
                }
                if (sonuc == null || !sonuc.Success)
                    return sonuc?.Message;
                // On success Data is turned back into JSON text: an object becomes {...} and a
                // string becomes a quoted string.
                return JsonConvert.SerializeObject(sonuc.Data);
            }
        }
    }
}
