/*
 * Holds thirteen string properties, NotEkle through EvrakAl, one per named action; they are text
 * rather than booleans, so the code reading them must interpret each value itself.
 */
namespace EbysNetMobile.Models
{
    public class EvrakIslemleri
    {
        public string NotEkle { get; set; }
        public string TaslakOlarakKopyala { get; set; }
        public string Sil { get; set; }
        public string HavaleEt { get; set; }
        public string Guncelle { get; set; }
        public string GeriGonder { get; set; }
        public string YenidenBaslat { get; set; }
        public string CevapYaz { get; set; }
        public string ArsiveKaldir { get; set; }
        public string TakiptenCikar { get; set; }
        public string TakibeAl { get; set; }
        public string Koordinasyon { get; set; }
        public string EvrakAl { get; set; }
    }
}
