/*
 * Holds one note's author, type and text fields and builds two display strings from them.
 */
namespace EbysNetMobile.Models
{
    public class EvrakNot
    {
        public string EkleyenAdiSoyadi { get; set; }
        public string EkleyenBirimAdi { get; set; }
        public string Aciklama { get; set; }
        public string TuruMetin { get; set; }
        public string Turu { get; set; }
        public string Tarih { get; set; }
        public string EkleyenResim { get; set; }
        /// <summary>
        /// For EkleyenAdiSoyadi "A B" and EkleyenBirimAdi "C" this yields "A B (C)"; null parts
        /// become empty.
        /// </summary>
        public string EkleyenText
        {
            get
            {
                return EkleyenAdiSoyadi + " (" + EkleyenBirimAdi + ")";
            }
        }
        /// <summary>
        /// Puts the type text before the body, e.g. "X : Y"; a null TuruMetin yields " : Y".
        /// </summary>
        public string NotText
        {
            get
            {
                return TuruMetin + " : " + Aciklama;
            }
        }
    }
}
