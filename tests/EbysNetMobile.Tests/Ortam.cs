using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android;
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

        public string Giris(string kullanici) => K("type entKullaniciAdi " + kullanici, "type entKullaniciParola 1234", "tap Giriş");

        /// <summary>Opens list tur (by its button) and selects the row of the document.</summary>
        public string BelgeAc(string liste, string konu)
        {
            K("tap " + liste);
            var satir = Ekran.Split('\n').First(s => s.Contains(konu));
            return K("select lsvBelgeler " + satir.Trim().Split(':')[0]);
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
