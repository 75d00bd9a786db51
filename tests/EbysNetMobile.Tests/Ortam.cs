using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Android;
using EbysNetMobile.Siniflar;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Xunit;

namespace EbysNetMobile.Tests
{
    /// <summary>
    /// One run of the app as a user has it: the server replacement on 127.0.0.1 (fresh seed
    /// data), and the device stand-in started on a data folder of its own.
    /// </summary>
    public sealed class Ortam : IDisposable
    {
        readonly StringWriter sunucuCiktisi = new StringWriter();
        readonly WebApplication sunucu;
        public string Klasor { get; } = Path.Combine(Path.GetTempPath(), "ebysnet-" + Guid.NewGuid().ToString("N"));
        public string Adres { get; }
        public Cihaz Cihaz { get; private set; }
        public string Ekran { get; private set; }

        public Ortam(bool adresKayitli = true)
        {
            Directory.CreateDirectory(Klasor);
            Console.SetOut(sunucuCiktisi);
            sunucu = EbysNetServer.Sunucu.Olustur(new[] { "--urls", "http://127.0.0.1:0" });
            sunucu.StartAsync().Wait();
            Adres = EbysNetServer.Sunucu.Adres(sunucu);
            if (adresKayitli)
                File.WriteAllText(Path.Combine(Klasor, "Properties.json"), JsonConvert.SerializeObject(new { IpAdres = Adres }));
            Baslat();
        }

        /// <summary>Starts the app (again), as the launcher does.</summary>
        public void Baslat()
        {
            Cihaz?.Dispose();
            Cihaz = new Cihaz(Klasor);
            Ekran = Cihaz.Baslat(typeof(Droid.MainActivity).Assembly);
        }

        public string K(params string[] komutlar)
        {
            foreach (var komut in komutlar)
                Ekran = Cihaz.Komut(komut);
            return Ekran;
        }

        /// <summary>Runs the commands while the phone can't reach the server (a network failure).</summary>
        public string Kesikken(params string[] komutlar)
        {
            App.IpAdres = "http://127.0.0.1:1";
            try { return K(komutlar); }
            finally { App.IpAdres = Adres; }
        }

        public string Giris(string kullanici) => K("type entKullaniciAdi " + kullanici, "type entKullaniciParola 1234", "tap Giriş");

        /// <summary>Opens list tur (by its button) and selects the row of the document.</summary>
        public string BelgeAc(string liste, string konu)
        {
            K("tap " + liste);
            var satir = Ekran.Split('\n').First(s => s.Contains(konu));
            return K("select lsvBelgeler " + satir.Trim().Split(':')[0]);
        }

        /// <summary>Another user's call to the server, as their own phone would send it.</summary>
        public string Istek(string kullanici, string kullaniciID, string islem, object veri)
        {
            using (var istemci = new HttpClient())
            {
                string Gonder(string metod, object govde) => istemci.PostAsync(Adres + "/api/Mobil/" + metod,
                    new StringContent(JsonConvert.SerializeObject(govde), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
                string sifre = Utils.KullanGonder("1234");
                Gonder("Login", new { islem = "Login", kullaniciAdi = kullanici, sifre });
                return Gonder(islem, new { KullaniciID = kullaniciID, KullaniciAdi = kullanici, KullaniciSifre = sifre, Data = veri });
            }
        }

        public string SmsKodu() => Regex.Matches(sunucuCiktisi.ToString(), @"SMS \d+: (\d+)").Last().Groups[1].Value;

        public void Dispose()
        {
            Cihaz.Dispose();
            sunucu.StopAsync().Wait();
            Directory.Delete(Klasor, true);
        }
    }
}
