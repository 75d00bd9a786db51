/*
 * Pairs a list of SonIslemEvrak entries with one BildirimSayi, as plain settable properties.
 */
using System.Collections.Generic;

namespace EbysNetMobile.Models
{
    public class AnaSayfaModel
    {
        public List<SonIslemEvrak> SonIslemler { get; set; }
        public BildirimSayi BildirimSayi { get; set; }
    }
}
