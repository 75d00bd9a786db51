/*
 * Pairs an ID with Adi; its toString method returns Adi unchanged.
 */
namespace EbysNetMobile.Models
{
    public class IDDeger
    {
        public string ID { get; set; }
        public string Adi { get; set; }
        public string toString()
        {
            return Adi;
        }
    }
}
