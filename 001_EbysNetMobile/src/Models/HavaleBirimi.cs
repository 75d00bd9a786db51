/*
 * Describes one unit with its nested HavaleKullanicisi list; the list is not created here and may
 * be null.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class HavaleBirimi
    {
        public string BirimAdi { get; set; }
        public string BirimID { get; set; }
        public string Secilebilir { get; set; }
        public string IsAkisIslemId { get; set; }
        public List<HavaleKullanicisi> Kullanicilar { get; set; }
        public string Zimmette { get; set; }
    }
}
