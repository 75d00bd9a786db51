/*
 * Wraps the Kullanicilar list; PageVekaletVer deserialises search replies into it.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class KullaniciListesi
    {
        public List<Kullanici> Kullanicilar { get; set; }
    }
}
