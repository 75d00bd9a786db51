/*
 * Gathers what one screen needs as strings: EvrakID, EvrakSayi and EvrakTarih, mode fields such as
 * SayfaIslemTipi and HavaleEtButonuGorevi, two HavaleBirimKullanici lists and two plain string
 * lists, ZimmettekiBirimler and ZimmettekiKullanicilar. None of the lists is created here, so any
 * may be null.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class HavaleIslem
    {
        public string Taslak { get; set; }
        public string Standart { get; set; }
        public string KEP { get; set; }
        public string EvrakID { get; set; }
        public string EImzaPenceresiDurumu { get; set; }
        public string SayfaIslemTipi { get; set; }
        public string HavaleEtButonuGorevi { get; set; }
        public string EvrakSayi { get; set; }
        public string EvrakTarih { get; set; }
        public List<HavaleBirimKullanici> HavaleBirimKullanicilar { get; set; }
        public List<HavaleBirimKullanici> HavaleOnerileri { get; set; }
        public List<string> ZimmettekiBirimler { get; set; }
        public List<string> ZimmettekiKullanicilar { get; set; }
        public string KullaniciTipi { get; set; }
        public string IsAkisID { get; set; }
    }
}
