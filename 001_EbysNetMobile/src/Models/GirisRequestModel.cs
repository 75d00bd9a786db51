/*
 * Carries three strings for a login call: islem, kullaniciAdi and sifre.
 */
namespace EbysNetMobile.Models
{
    public class GirisRequestModel
    {
        public string islem { get; set; }
        public string kullaniciAdi { get; set; }
        public string sifre { get; set; }
    }
}
