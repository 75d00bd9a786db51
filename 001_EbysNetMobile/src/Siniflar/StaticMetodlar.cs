/*
 * Provides password-based AES helpers on top of PCLCrypto, plus a data holder for a file and its
 * signature. Crypto derives a 32-byte key from a password and salt with 1000 iterations, then
 * encrypts or decrypts with AES-CBC and PKCS7 padding. Kript calls Crypto, building the salt by
 * Base64-decoding the password string itself. Utils fixes that password to one constant and moves
 * between Base64 ciphertext and plaintext, so text produced by KullanGonder can be read back with
 * Kullan.
 */
using PCLCrypto;
using System;
using System.Text;

namespace EbysNetMobile.Siniflar
{
    public static class Crypto
    {

        public static byte[] CreateSalt(int lengthInBytes)
        {
            return WinRTCrypto.CryptographicBuffer.GenerateRandom(lengthInBytes);
        }

        /// <summary>
        /// DeriveBytes takes the iteration count before the key length, the reverse of this
        /// method's parameter order. The default 32-byte key selects AES-256.
        /// </summary>
        public static byte[] CreateDerivedKey(string password, byte[] salt, int keyLengthInBytes = 32, int iterations = 1000)
        {
            return NetFxCrypto.DeriveBytes.GetBytes(password, salt, iterations, keyLengthInBytes);
        }


        // AES
        public static byte[] EncryptAes(string data, string password, byte[] salt)
        {
            byte[] derivedKey = CreateDerivedKey(password, salt);
            var symmetricKeyAlgorithmProvider = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7);
            var symmetricKey = symmetricKeyAlgorithmProvider.CreateSymmetricKey(derivedKey);

            // Only ciphertext is returned and the salt is not attached to it, so the caller must
            // keep the salt and hand the same one to DecryptAes.
            return WinRTCrypto.CryptographicEngine.Encrypt(symmetricKey, Encoding.UTF8.GetBytes(data));
        }

        public static string DecryptAes(byte[] data, string password, byte[] salt)
        {
            byte[] derivedKey = CreateDerivedKey(password, salt);
            var symmetricKeyAlgorithmProvider = WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7);
            var symmetricKey = symmetricKeyAlgorithmProvider.CreateSymmetricKey(derivedKey);

            byte[] buff = WinRTCrypto.CryptographicEngine.Decrypt(symmetricKey, data);
            // Decrypt has already removed the PKCS7 padding, so buff holds just the original UTF-8
            // bytes.
            return Encoding.UTF8.GetString(buff, 0, buff.Length);
        }
    }


    public class ImzaDosyaVerisi
    {
        public long SerialVersionUID
        {
            get
            {
                // The getter returns the same fixed constant on each read; nothing is stored and
                // it cannot be set.
                return 9874569874561L;
            }
        }
        public string ID { get; set; }
        public string Ad { get; set; }
        public string Tarih { get; set; }

        public long DosyaVeriTipi { get; set; }
        public byte[] Dosya { get; set; }
        public byte[] Imz { get; set; }
        public bool Imzalanacak { get; set; }

        public string GetDosyaBase64
        {
            get
            {
                // Convert.ToBase64String throws on a null array, so reading this property before
                // Dosya is assigned fails.
                return Convert.ToBase64String(Dosya);
            }
        }

    }


    public static class Utils
    {

        public static string Kullan(string par)
        {

            // A Base64 '+' can turn into a space after URL or form decoding, so spaces are changed
            // back and quotes are dropped. For example, a quoted "ab c=" becomes ab+c= before it
            // is decrypted.
            par = par.Replace(" ", "+");
            par = par.Replace("\"", "");
            return KulanAc(par, "PLACEHOLDERKEYPLACEHOLDERKEY0000");
        }

        public static string KullanGonder(string par)
        {
            // Uses the same constant password as Kullan and Base64-encodes the ciphertext, so
            // Kullan(KullanGonder(x)) returns x.
            return Convert.ToBase64String(KullanYap(par, "PLACEHOLDERKEYPLACEHOLDERKEY0000"));
        }


        private static byte[] KullanYap(string b_sifrelenecekMetin, string anahtar)
        {
            Kript sifreme = new Kript();
            return sifreme.Yap(b_sifrelenecekMetin, anahtar);
        }

        private static string KulanAc(string b_sifreliMetin, string anahtar)
        {
            Kript sifreme = new Kript();
            return sifreme.Ac(b_sifreliMetin, anahtar);
        }
    }


    public class Kript
    {

        public byte[] Yap(string plainBytes, string password)
        {
            // The password must itself be valid Base64, because it is decoded to form the salt;
            // otherwise FromBase64String throws FormatException. The same string is then passed
            // again as the password.
            byte[] salt = Convert.FromBase64String(password);
            return Crypto.EncryptAes(plainBytes, password, salt);


        }

        public string Ac(string encryptedData, string password)
        {
            byte[] salt = Convert.FromBase64String(password);
            // The Base64 input is decoded before decryption, and the salt is rebuilt from the
            // password exactly as in Yap so the derived key matches.
            return Crypto.DecryptAes(Convert.FromBase64String(encryptedData), password, salt);
        }

    }
}
