/*
 * Holds one document entry for a list view; computed properties supply fallbacks: a default
 * picture, a background colour, and reply-date text.
 */
using System;

namespace EbysNetMobile.Models
{
    public class SonIslemEvrak
    {
        public string EvrakID { get; set; }
        public string SayiText { get; set; }
        public string HavaleTarihi { get; set; }
        public string Ozet { get; set; }
        public string Konu { get; set; }
        public string TextAlanGonderen { get; set; }
        public string TextAlanGonderenBirim { get; set; }
        public string Resim { get; set; }
        public string GeldigiYerText { get; set; }
        /// <summary>
        /// A null Resim falls back to the bundled "user50.png".
        /// </summary>
        public string ProfilResmi { get { if (this.Resim != null) return Resim; else return "user50.png"; } }
        public string EvrakTipiResmi { get; set; }
        public string OncelikRenk { get; set; }
        /// <summary>
        /// Only the exact strings "#ffffff" or "#fff" stay white; anything else, including null or
        /// "#FFF", gives "#fdd8d3".
        /// </summary>
        public string MOncelikRenk { get { if (OncelikRenk == "#ffffff" || OncelikRenk == "#fff") return "#ffffff"; else return "#fdd8d3"; } }
        public DateTime? CevapTarihi { get; set; }
        /// <summary>
        /// The time of day is dropped, e.g. "Cvp. Tar:05.03.2021"; with no date the text is empty.
        /// </summary>
        public string CevapTarihiText { get { if (CevapTarihi.HasValue) return "Cvp. Tar:" + CevapTarihi.Value.Date.ToString("dd.MM.yyyy"); else return ""; } }
    }
}
