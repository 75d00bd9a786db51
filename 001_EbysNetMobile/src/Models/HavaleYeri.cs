/*
 * Describes one HavaleYeri entry with seven strings, including CevapTarihi, which is kept as text
 * rather than a date.
 */
namespace EbysNetMobile.Models
{
    public class HavaleYeri
    {
        public string ID { get; set; }
        public string CevapTarihi { get; set; }
        public string GeregiBilgi { get; set; }
        public string OzelNot { get; set; }
        public string HavaleTipi { get; set; }
        public string IsAkisIslemId { get; set; }
        public string KullaniciBirimAdi { get; set; }
    }
}
