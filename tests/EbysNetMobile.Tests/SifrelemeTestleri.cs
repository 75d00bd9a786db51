/*
 * Checks that Utils.KullanGonder turns a string into different text and that Utils.Kullan turns
 * that text back into the original.
 */
using EbysNetMobile.Siniflar;
using Xunit;

namespace EbysNetMobile.Tests
{
    public class SifrelemeTestleri
    {
        [Fact]
        public void KullanGonderIleSifrelenenKullanIleAcilir()
        {
            string sifreli = Utils.KullanGonder("gizli parola 123");

            Assert.NotEqual("gizli parola 123", sifreli);
            Assert.Equal("gizli parola 123", Utils.Kullan(sifreli));
        }
    }
}
