/*
 * Flattens a unit and a user into one row, holding BirimID, KullaniciID and KullaniciProfilID
 * together; Secilebilir, Secili and Zimmette are strings, not booleans, so the reader interprets
 * them.
 */
namespace EbysNetMobile.Models
{
    public class HavaleBirimKullanici
    {
        public string BirimAdi { get; set; }
        public string BirimID { get; set; }
        public string Secilebilir { get; set; }
        public string IsAkisIslemId { get; set; }
        public string KullaniciID { get; set; }
        public string Secili { get; set; }
        public string VekilKullaniciID { get; set; }
        public string VekilKullaniciAdiSoyadi { get; set; }
        public string GorunenText { get; set; }
        public string Zimmette { get; set; }
        public string KullaniciProfilID { get; set; }
    }
}
