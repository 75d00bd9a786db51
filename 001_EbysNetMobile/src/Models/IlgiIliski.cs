/*
 * Holds a list of MIlgi and a list of MIliski entries. Both classes build a "Sayı : … Tarih : …"
 * string and a "Konu : …" string; MIlgi fills the second from Konu, MIliski from Aciklama.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class IlgiIliski
    {
        public List<MIlgi> Ilgiler { get; set; }
        public List<MIliski> Iliskiler { get; set; }
    }
    public class MIlgi
    {
        public string ID { get; set; }
        public string Sayi { get; set; }
        public string Tarih { get; set; }
        public string Konu { get; set; }
        public string GeldigiKurum { get; set; }
        /// <summary>
        /// E.g. Sayi "12" and Tarih "T" give "Sayı : 12 Tarih : T"; null parts become empty.
        /// </summary>
        public string TarihSayiText
        {
            get
            {
                return "Sayı : " + Sayi + " Tarih : " + Tarih;
            }
        }
        public string AciklamaText
        {
            get
            {
                return "Konu : " + Konu;
            }
        }
    }
    public class MIliski
    {
        public string ID { get; set; }
        public string Sayi { get; set; }
        public string Tarih { get; set; }
        public string Aciklama { get; set; }
        public string TarihSayiText
        {
            get
            {
                return "Sayı : " + Sayi + " Tarih : " + Tarih;
            }
        }
        /// <summary>
        /// Uses the same "Konu : " label as MIlgi but fills it from Aciklama, since this class has
        /// no Konu field.
        /// </summary>
        public string AciklamaText
        {
            get
            {
                return "Konu : " + Aciklama;
            }
        }
    }
}
