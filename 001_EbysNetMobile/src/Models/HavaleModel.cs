/*
 * Carries one item's EvrakID, two note strings, a list of HavaleYeri entries and three
 * Koordinasyon fields; only the list is not a string.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class HavaleModel
    {
        public string HavaleEtButonuGorevi { get; set; }
        public string EvrakID { get; set; }
        public string GenelNot { get; set; }
        public string Serh { get; set; }
        public List<HavaleYeri> HavaleYerleri { get; set; }
        public string KoordinasyonDurumu { get; set; }
        public string KoordinasyonEkAdi { get; set; }
        public string KoordinasyonAciklama { get; set; }
    }
}
