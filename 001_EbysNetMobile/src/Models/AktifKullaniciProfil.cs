/*
 * Holds one account or profile of the signed-in user as plain string fields, and builds three
 * display strings from them each time they are read.
 */
namespace EbysNetMobile.Models
{
    public class AktifKullaniciProfil
    {
        public string ID { get; set; }
        public string KullaniciAdi { get; set; }
        public string Adi { get; set; }
        public string Soyadi { get; set; }
        public string UnvanAd { get; set; }
        public string BirimAdi { get; set; }
        public string ProfilResmi { get; set; }
        public string VekaletVerildigiTarihText { get; set; }
        public string VekaletAlindigiTarihText { get; set; }
        public string TcNo { get; set; }
        public string Vekaletdenmi { get; set; }
        public string KullaniciProfilID { get; set; }
        public string BirimID { get; set; }
        /// <summary>
        /// Joins title, first name and surname with single spaces; a null part becomes empty, so a
        /// missing UnvanAd leaves a leading space.
        /// </summary>
        public string UnvanliAdSoyad
        {
            get
            {
                return UnvanAd + " " + Adi + " " + Soyadi;
            }
        }
        public string VekaletTarihAraligi
        {
            get
            {
                return VekaletVerildigiTarihText + " - " + VekaletAlindigiTarihText;
            }
        }
        /// <summary>
        /// Returns ProfilResmi whenever it is non-null, even if empty; only null falls back to the
        /// image name "user.png".
        /// </summary>
        public string Resim
        {
            get
            {
                if(ProfilResmi != null)
                {
                    return ProfilResmi;
                }
                return "user.png";
            }
        }
    }
}
