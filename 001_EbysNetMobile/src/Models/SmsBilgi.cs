/*
 * Holds five SMS API settings as strings, including SmsApiDurum, which is kept as text rather than
 * a boolean.
 */
namespace EbysNetMobile.Models
{
    public class SmsBilgi
    {
        public string SmsApiDurum { get; set; }
        public string SmsApiAdres { get; set; }
        public string SmsApiKurumAdi { get; set; }
        public string SmsApiKullaniciAdi { get; set; }
        public string SmsApiSifre { get; set; }
    }
}
