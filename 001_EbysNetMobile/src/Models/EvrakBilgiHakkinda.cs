/*
 * Collects the fields of one item keyed by EvrakID plus a list of EvrakImaj entries. Every other
 * field, including Tarih and KoordinasyonOnayinda, stays text, so parsing and null handling belong
 * to the code that reads it.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class EvrakBilgiHakkinda
    {
        public string EvrakID { get; set; }
        public string Aciklama { get; set; }
        public string AkisAdi { get; set; }
        public string EvrakTuruText { get; set; }
        public string GelenGidenIC { get; set; }
        public string GizlilikText { get; set; }
        public string HazirlayanBirim { get; set; }
        public string ImzaBirimi { get; set; }
        public string OncelikText { get; set; }
        public string SDP { get; set; }
        public string Sayi { get; set; }
        public string Tarih { get; set; }
        public string EkSDPler { get; set; }
        public string GeldigiYer { get; set; }
        public string IlkResim { get; set; }
        /// <summary>
        /// Not created here, so it stays null unless assigned; readers must check it before
        /// iterating.
        /// </summary>
        public List<EvrakImaj> Thumblar { get; set; }
        public string KoordinasyonOnayinda { get; set; }
    }
}
