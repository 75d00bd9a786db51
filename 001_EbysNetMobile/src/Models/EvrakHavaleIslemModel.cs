/*
 * Carries an operation's result as strings: three URL fields, an OnHavaleID and an error title and
 * message, all possibly null.
 */
namespace EbysNetMobile.Models
{
    public class EvrakHavaleIslemModel
    {
        public string HavaleVeyaImza { get; set; }
        public string EImzaUrl { get; set; }
        public string EImzaUrl1 { get; set; }
        public string EImzaUrl2 { get; set; }
        public string OnHavaleID { get; set; }
        public string HataMesaji { get; set; }
        public string HataBaslik { get; set; }
    }
}
