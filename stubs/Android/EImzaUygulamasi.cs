// Stand-in for the external e-signature app that MainActivity starts by its component name,
// which signs with the user's e-signature card. Here it shows its window as a dialog; on İmzala it
// writes a signature file under the external storage's Jalrovik folder and answers with its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Android
{
    static class EImzaUygulamasi
    {
        /// <summary>
        /// The signature of a file: SHA-256 of its content (Base64) and the signer's phone.
        /// </summary>
        public static string Imza(string dosyaIcerigi, string telefon)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(dosyaIcerigi + "|" + telefon)));
        }

        public static void Baslat(Intent intent, Action<Result, Intent> sonuc)
        {
            var icerik = JObject.Parse(intent.GetStringExtra("EIDI"));
            var adlar = icerik["evrakAdlari"].ToObject<List<string>>();
            var diyalog = new Diyalog { Baslik = "E-İmza", Mesaj = "İmzalanacak dosyalar: " + string.Join(", ", adlar), Bekletir = true };
            diyalog.Butonlar.Add("İmzala");
            diyalog.Butonlar.Add("İptal");
            diyalog.Yanit = buton =>
            {
                if (buton != "İmzala")
                {
                    sonuc(Result.Canceled, null);
                    return;
                }
                string telefon = intent.GetStringExtra("TN");
                var bilgiler = icerik["evrakBilgileri"].ToObject<List<string>>();
                var imzalanacak = icerik["evrakImzalanacak"].ToObject<List<string>>();
                var dosyalar = icerik["evraklarStr"].ToObject<List<string>>();
                var imzalar = Enumerable.Range(0, bilgiler.Count)
                    .Where(i => imzalanacak[i] == "True")
                    .Select(i => new { Dosya = bilgiler[i], Imza = Imza(dosyalar[i], telefon) });
                string klasor = Path.Combine(Cihaz.Current.HariciDepolama, "Jalrovik");
                Directory.CreateDirectory(klasor);
                string dosyaAdi = "imza_" + DateTime.Now.Ticks + ".json";
                File.WriteAllText(Path.Combine(klasor, dosyaAdi), JsonConvert.SerializeObject(new { EImzaUrl2 = (string)icerik["EImzaUrl2"], Telefon = telefon, Imzalar = imzalar }));
                var veri = new Intent();
                veri.PutExtra("sonuc", "OK");
                veri.PutExtra("sonuc2", dosyaAdi);
                sonuc(Result.Ok, veri);
            };
            Cihaz.Current.DiyalogAc(diyalog);
        }
    }
}
