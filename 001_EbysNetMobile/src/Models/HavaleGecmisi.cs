/*
 * Holds one history entry as strings and exposes labelled text and a visibility flag for each of
 * its three notes. Each note's text property and its Visible flag use the same
 * string.IsNullOrEmpty test, so a text is empty exactly when its flag is false, letting a view
 * hide the row instead of showing a bare label.
 */
namespace EbysNetMobile.Models
{
    public class HavaleGecmisi
    {
        public string AlanKisi { get; set; }
        public string GonderenKisi { get; set; }
        public string AlanBirim { get; set; }
        public string GonderenBirim { get; set; }
        public string AlanResim { get; set; }
        public string GonderenResim { get; set; }
        public string HavaleTarihi { get; set; }
        public string DurumResim { get; set; }
        public string HavaleNotu { get; set; }
        public string GenelNot { get; set; }
        public string ArsivNotu { get; set; }
        /// <summary>
        /// Unlike the note texts, this always adds its label, so a null HavaleTarihi shows as
        /// "Havale Tarihi : ".
        /// </summary>
        public string HavaleTarihiText
        {
            get
            {
                return "Havale Tarihi : " + HavaleTarihi;
            }
        }
        /// <summary>
        /// Returns an empty string, never null, when the note is null or empty; otherwise "x"
        /// becomes "Havale Notu : x".
        /// </summary>
        public string HavaleNotuText
        {
            get
            {
                string text = "";
                if(!string.IsNullOrEmpty(HavaleNotu))
                {
                    text = "Havale Notu : " + HavaleNotu;
                }
                return text;
            }
        }
        public string GenelNotText
        {
            get
            {
                string text = "";
                if (!string.IsNullOrEmpty(GenelNot))
                {
                    text = "Genel Not : " + GenelNot;
                }
                return text;
            }
        }
        /// <summary>
        /// Carries no label: the empty-string prefix leaves the note unchanged, so "x" stays "x",
        /// while null or empty still yields "".
        /// </summary>
        public string ArsivNotuText
        {
            get
            {
                string text = "";
                if (!string.IsNullOrEmpty(ArsivNotu))
                {
                    text = "" + ArsivNotu;
                }
                return text;
            }
        }
        public bool HavaleNotuVisible
        {
            get
            {
                return !string.IsNullOrEmpty(HavaleNotu);
            }
        }
        public bool GenelNotVisible
        {
            get
            {
                return !string.IsNullOrEmpty(GenelNot);
            }
        }
        public bool ArsivNotuVisible
        {
            get
            {
                return !string.IsNullOrEmpty(ArsivNotu);
            }
        }
    }
}
