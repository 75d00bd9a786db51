/*
 * Holds six values typed as strings, not numbers, so a reader must parse them and allow for null.
 */
namespace EbysNetMobile.Models
{
    public class BildirimSayi
    {
        public string GelenBelgeler { get; set; }
        public string ImzaBekleyenler { get; set; }
        public string SureliBelgeler { get; set; }
        public string ImhaSuresiGelenler { get; set; }
        public string KoordinasyonBekleyenler { get; set; }
        public string BirimimdeBekleyenler { get; set; }
    }
}
