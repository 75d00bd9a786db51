/*
 * Carries a login result: the user, two AktifKullaniciProfil lists, an SmsSifre value and an error
 * string in hata, each possibly null.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class GirisModel
    {
        public List<AktifKullaniciProfil> aktifKullaniciHesaplar { get; set; }
        public List<AktifKullaniciProfil> aktifKullaniciVekaletEdilenler { get; set; }
        public Kullanici kullanici { get; set; }
        public string SmsSifre { get; set; }
        public string hata { get; set; }
    }
}
