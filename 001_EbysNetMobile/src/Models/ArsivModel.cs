/*
 * Carries just two strings, ID and Adi, with no logic or checks.
 */
namespace EbysNetMobile.Models
{
    public class ArsivModel
    {
        public string ID { get; set; }
        public string Adi { get; set; }
    }
}
