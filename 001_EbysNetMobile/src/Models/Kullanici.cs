/*
 * Holds one user's details as strings and derives an image value and a combined name-and-unit
 * label from them.
 */
namespace EbysNetMobile.Models
{
    public class Kullanici
    {
        public string ID { get; set; }
        public string AdiSoyadi { get; set; }
        public string Base64Resim { get; set; }
        public string BirimAdi { get; set; }
        public string TCKimlikNo { get; set; }
        public string SID { get; set; }
        public string VerilenVekaletID { get; set; }
        public string VerilenVekaletAdiSoyadi { get; set; }
        public string ZamanDamgasiSunucusu { get; set; }
        public string ZamanDamgasiKullanicisi { get; set; }
        public string ZamanDamgasiSifre { get; set; }
        public string TelefonNo2 { get; set; }
        public string VekilKullaniciID { get; set; }
        public string KullaniciProfilID { get; set; }
        /// <summary>
        /// Returns Base64Resim whenever it is non-null, even if empty; only null falls back to the
        /// name "user.png", the same rule as AktifKullaniciProfil.Resim.
        /// </summary>
        public string Resim
        {
            get
            {
                if (Base64Resim != null)
                {
                    return Base64Resim;
                }
                return "user.png";
            }
        }
        /// <summary>
        /// Joins name and unit with " - ", e.g. "A" and "B" give "A - B"; null parts become empty.
        /// </summary>
        public string AdSoyadBirim
        {
            get
            {
                return AdiSoyadi + " - " + BirimAdi;
            }
        }
    }
}
