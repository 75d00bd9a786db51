/*
 * Describes one image entry with seven string properties; values such as Onizlenebilir and Hazir
 * are text, not booleans.
 */
using System;

namespace EbysNetMobile.Models
{
    public class EvrakImaj
    {
        public string Adi { get; set; }
        public string Index { get; set; }
        public string Resim { get; set; }
        public string I { get; set; }
        public string ID { get; set; }
        public string Onizlenebilir { get; set; }
        public string Hazir { get; set; }
    }
}
