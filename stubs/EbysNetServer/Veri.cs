// Part of the EBYSNet server replacement: its state, seeded from veri.json.
using EbysNetMobile.Models;

namespace EbysNetServer
{
    public class Veri
    {
        public List<Birim> Birimler { get; set; }
        public List<KullaniciKaydi> Kullanicilar { get; set; }
        public List<ArsivKaydi> Arsivler { get; set; }
        public List<Evrak> Evraklar { get; set; }
        public List<Zimmet> Zimmetler { get; set; }
        public List<HavaleKaydi> Havaleler { get; set; }
        public List<Vekalet> Vekaletler { get; set; }
        public List<Imzalama> Imzalamalar { get; set; } = new List<Imzalama>();
        public List<string> Takipler { get; set; } = new List<string>();
        public int SonSayi { get; set; }
    }

    public class Birim
    {
        public string ID { get; set; }
        public string Adi { get; set; }
        /// <summary>The profile that receives what is sent to the unit.</summary>
        public string TeslimAlanProfilID { get; set; }
    }

    public class Profil
    {
        public string ID { get; set; }
        public string BirimID { get; set; }
    }

    public class KullaniciKaydi
    {
        public string ID { get; set; }
        public string KullaniciAdi { get; set; }
        public string Sifre { get; set; }
        public string Adi { get; set; }
        public string Soyadi { get; set; }
        public string Unvan { get; set; }
        public string Telefon { get; set; }
        public bool SmsKontrolu { get; set; }
        public string KullaniciTipi { get; set; }
        public string Resim { get; set; }
        public List<Profil> Profiller { get; set; }
        public string AdiSoyadi => Adi + " " + Soyadi;
    }

    public class ArsivKaydi
    {
        public string ID { get; set; }
        public string Adi { get; set; }
        /// <summary>The unit whose users may use it; none for every unit.</summary>
        public string BirimID { get; set; }
    }

    public class Evrak
    {
        public string ID { get; set; }
        public string Sayi { get; set; }
        public string Tarih { get; set; }
        public string Konu { get; set; }
        public string KonuKodu { get; set; }
        public string Turu { get; set; }
        public string GelenGidenIc { get; set; }
        public string Gizlilik { get; set; }
        public string Oncelik { get; set; }
        public string GeldigiYer { get; set; }
        public string HazirlayanBirim { get; set; }
        public string ImzaBirimi { get; set; }
        public string AkisAdi { get; set; }
        public string IsAkisID { get; set; } = "0";
        /// <summary>The profiles that paraf and sign, in order; Adim is the one whose turn it is.</summary>
        public List<string> IsAkisi { get; set; } = new List<string>();
        public int Adim { get; set; }
        /// <summary>Where the signed document goes: "K:profile" or "B:unit".</summary>
        public List<string> Dagitim { get; set; } = new List<string>();
        public List<string> Sayfalar { get; set; }
        public List<EvrakNot> Notlar { get; set; } = new List<EvrakNot>();
        public List<MIlgi> Ilgiler { get; set; } = new List<MIlgi>();
        public List<MIliski> Iliskiler { get; set; } = new List<MIliski>();
        public List<Imza> Imzalar { get; set; } = new List<Imza>();
    }

    public class Imza
    {
        public int Dosya { get; set; }
        public string Imzalayan { get; set; }
        public string Tarih { get; set; }
        public string Turu { get; set; }
    }

    /// <summary>Who holds a document and in which list (2, 3, 5 for a profile; 6 for a unit).</summary>
    public class Zimmet
    {
        public string EvrakID { get; set; }
        public string ProfilID { get; set; }
        public string BirimID { get; set; }
        public int Liste { get; set; }
        public string GonderenProfilID { get; set; }
        public DateTime Tarih { get; set; }
        public DateTime? CevapTarihi { get; set; }
        /// <summary>For a coordination: approving it needs the coordinator's signature.</summary>
        public bool ImzayaGider { get; set; }
    }

    public class HavaleKaydi : HavaleGecmisi
    {
        public string EvrakID { get; set; }
        public string GonderenProfilID { get; set; }
        public string AlanProfilID { get; set; }
    }

    public class Vekalet
    {
        public string ID { get; set; }
        public string VerenKullaniciID { get; set; }
        public string VekilKullaniciID { get; set; }
        public string VekilProfilID { get; set; }
        public DateTime BasTarih { get; set; }
        public DateTime BitTarih { get; set; }
        public List<string> Profiller { get; set; }
        public bool GeriAlindi { get; set; }
        public bool Gecerli => !GeriAlindi && BitTarih > DateTime.Now;
    }

    /// <summary>A signing in progress: its signer, and where the document goes once signed.</summary>
    public class Imzalama
    {
        public string ID { get; set; }
        public string EvrakID { get; set; }
        public string ProfilID { get; set; }
        public string KullaniciID { get; set; }
        public List<HavaleYeri> Yerler { get; set; }
        public string GenelNot { get; set; }
        public bool Koordinasyon { get; set; }
    }

    /// <summary>What a signed-in user is working as: a profile, and the proxy giver acted for.</summary>
    public class Oturum
    {
        public string ProfilID { get; set; }
        public string VekaletVerenID { get; set; }
    }
}
