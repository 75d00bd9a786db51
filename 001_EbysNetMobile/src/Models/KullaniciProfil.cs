/*
 * Holds one profile row plus a selection flag and two colours, which PageVekaletVer changes
 * together whenever a row is toggled.
 */
namespace EbysNetMobile.Models
{
    public class KullaniciProfil
    {
        public string ID { get; set; }
        public string KullaniciID { get; set; }
        public string BirimID { get; set; }
        public string BirimAdi { get; set; }
        /// <summary>
        /// Start empty so the getters below supply defaults until a colour is assigned.
        /// </summary>
        private string _Renk = "";
        private string _TextRenk = "";
        public bool Secili { get; set; }
        /// <summary>
        /// The getter never returns empty: an unset or empty value yields "White", and TextRenk
        /// likewise yields "#2196F3", the same pair the page assigns when a row is deselected.
        /// </summary>
        public string Renk
        {
            get
            {
                if (string.IsNullOrEmpty(_Renk))
                {
                    return "White";
                }
                return _Renk;
            }
            set { _Renk = value; }
        }
        public string TextRenk
        {
            get
            {
                if (string.IsNullOrEmpty(_TextRenk))
                {
                    return "#2196F3";
                }
                return _TextRenk;
            }
            set { _TextRenk = value; }
        }
    }
}
