/*
 * Bundles five string lists and two URL strings; nothing here makes the lists equal in length, so
 * readers must not assume they match.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class EImzaDosyaIcerik
    {
        public List<string> evrakBilgileri { get; set; }
        public List<string> evrakImzalanacak { get; set; }
        public List<string> evrakAdlari { get; set; }
        public List<string> evraklarStr { get; set; }
        public List<string> evraklar { get; set; }
        public string EImzaUrl1 { get; set; }
        public string EImzaUrl2 { get; set; }
    }
}
