/*
 * Declares the platform services resolved through DependencyService: a parameterless action,
 * showing an EntryPopup, and an asynchronous call returning a list of strings.
 */
using EbysNetMobile.Core;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EbysNetMobile
{
    public interface ILocalize
    {
        void CikisYap();
        void ShowPopup(EntryPopup entryPopup);
        Task<List<string>> ImzaUygulamasiAc(string eImzaDosyaIcerik, string telefon, string zdAdres, string zdKullanici, string zdSifre, string mobilImzaAdres, string SID);
    }
}
