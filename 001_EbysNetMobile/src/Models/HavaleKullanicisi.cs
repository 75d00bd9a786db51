/*
 * Describes one user under a HavaleBirimi, with name parts, AkademikUnvan and optional
 * VekilKullaniciID details; Secili and Zimmette are strings the reader must interpret.
 */
namespace EbysNetMobile.Models
{
    public class HavaleKullanicisi
    {
        public string KullaniciID { get; set; }
        public string BirimID { get; set; }
        public string Adi { get; set; }
        public string Soyadi { get; set; }
        public string AkademikUnvan { get; set; }
        public string Secili { get; set; }
        public string VekilKullaniciID { get; set; }
        public string VekilKullaniciAdiSoyadi { get; set; }
        public string GorunenText { get; set; }
        public string Zimmette { get; set; }
    }
}
