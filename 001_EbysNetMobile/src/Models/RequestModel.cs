/*
 * Wraps user identity strings together with an untyped Data payload that may hold any object.
 */
namespace EbysNetMobile.Models
{
    public class RequestModel
    {
        public string KullaniciID { get; set; }
        public string KullaniciAdi { get; set; }
        public string KullaniciSifre { get; set; }
        public object Data { get; set; }
    }
}
