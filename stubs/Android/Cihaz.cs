// The device stand-in: the phone's screen, dialogs, permissions and installed apps, driven by
// text commands. It plays what the Android Xamarin.Forms platform does for shown elements:
// marks them platform-enabled, lays the page out, creates Button renderers and answers alerts.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android
{
    /// <summary>A dialog on the screen: an alert, a popup with an entry, or another app's window.</summary>
    public class Diyalog
    {
        public string Baslik { get; set; }
        public string Mesaj { get; set; }
        public List<string> Butonlar { get; } = new List<string>();
        public Android.Widget.EditText Giris { get; set; }
        public Action<string> Yanit { get; set; }
        /// <summary>True when an async handler awaits the answer.</summary>
        public bool Bekletir { get; set; }
    }

    public class Cihaz : IDisposable
    {
        /// <summary>
        /// Every page is laid out at this fixed 360 by 640 size, whatever size a real screen has.
        /// </summary>
        public const double EkranGenisligi = 360;
        public const double EkranYuksekligi = 640;

        public static Cihaz Current { get; private set; }

        public string VeriKlasoru { get; }
        public string HariciDepolama => Path.Combine(VeriKlasoru, "sdcard");
        public AnaDongu Dongu { get; } = new AnaDongu();
        public HashSet<string> Izinler { get; } = new HashSet<string>();
        public HashSet<string> ReddedilenIzinler { get; } = new HashSet<string>();
        public bool Kapandi { get; private set; }

        readonly List<Diyalog> diyaloglar = new List<Diyalog>();
        readonly List<string> bildirimler = new List<string>();
        readonly Dictionary<string, Action<Intent, Action<Result, Intent>>> uygulamalar = new Dictionary<string, Action<Intent, Action<Result, Intent>>>();
        readonly List<IRegisterable> rendererlar = new List<IRegisterable>();
        Application uygulama;
        Page gosterilen;

        public Cihaz(string veriKlasoru)
        {
            Current = this;
            VeriKlasoru = Path.GetFullPath(veriKlasoru);
            Directory.CreateDirectory(HariciDepolama);
            Dongu.HataOldu += e => Bildir("!! Uygulama hatası: " + e.GetType().Name + ": " + e.Message);
            uygulamalar["tr.com.velvaro.eimzauygulama.EimzaBelgeActivity"] = EImzaUygulamasi.Baslat;
        }

        /// <summary>Starts the app's launcher activity, as Android does, and returns the screen.</summary>
        public string Baslat(Assembly uygulamaAssembly)
        {
            Type tur = uygulamaAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Calistir(() =>
            {
                var activity = (Activity)Activator.CreateInstance(tur);
                activity.Intent = new Intent(Intent.ActionMain);
                activity.Olustur(null);
                activity.Baslat();
            });
            return Ekran();
        }

        /// <summary>Runs one device command and returns what it says, then the screen.</summary>
        public string Komut(string satir)
        {
            satir = satir.Trim();
            int bosluk = satir.IndexOf(' ');
            string komut = bosluk < 0 ? satir : satir.Substring(0, bosluk);
            string arg = bosluk < 0 ? "" : satir.Substring(bosluk + 1).Trim();
            string mesaj = null;
            if (Kapandi)
                return "Uygulama kapalı.";
            Calistir(() => mesaj = Uygula(komut, arg));
            return (mesaj == null ? "" : mesaj + "\n") + Ekran();
        }

        public string Ekran()
        {
            if (Kapandi)
                return "Uygulama kapandı.\n";
            for (int i = 0; i < 5; i++)
            {
                bool degisti = false;
                Dongu.Send(_ => degisti = Hazirla(), null);
                BostaBekle();
                if (!degisti || Kapandi)
                    break;
            }
            if (Kapandi)
                return "Uygulama kapandı.\n";
            string ekran = null;
            Dongu.Send(_ => ekran = Yazdir(), null);
            return ekran;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            Kapat();
        }

        internal void UygulamaYukle(Application app)
        {
            uygulama = app;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (sayfa, a) =>
            {
                var diyalog = new Diyalog { Baslik = a.Title, Mesaj = a.Message, Bekletir = true, Yanit = b => a.SetResult(a.Accept != null && b == a.Accept) };
                if (a.Accept != null)
                    diyalog.Butonlar.Add(a.Accept);
                diyalog.Butonlar.Add(a.Cancel);
                DiyalogAc(diyalog);
            });
        }

        public void DiyalogAc(Diyalog diyalog)
        {
            lock (diyaloglar)
                diyaloglar.Add(diyalog);
        }

        public void ToastGoster(string metin) => Bildir("Toast: " + metin);

        public void Gunluk(string metin) => Console.Error.WriteLine(metin);

        public void Kapat()
        {
            Kapandi = true;
            Dongu.Durdur();
        }

        /// <summary>The system's permission dialog; the answer comes when the user gives it.</summary>
        internal void IzinIste(string[] izinler)
        {
            var diyalog = new Diyalog { Baslik = "İzin", Mesaj = "EbysNet uygulamasının cihazdaki dosyalara erişmesine izin verilsin mi?" };
            diyalog.Butonlar.Add("İzin Ver");
            diyalog.Butonlar.Add("Reddet");
            diyalog.Yanit = b =>
            {
                foreach (var izin in izinler)
                    (b == "İzin Ver" ? Izinler : ReddedilenIzinler).Add(izin);
            };
            DiyalogAc(diyalog);
        }

        /// <summary>Starts another installed app; its result comes back later through the main loop.</summary>
        internal void UygulamaBaslat(Activity kaynak, Intent intent, int requestCode)
        {
            // A missing activity throws InvalidOperationException with the class name in its
            // message, where Android throws ActivityNotFoundException.
            if (!uygulamalar.TryGetValue(intent.Component?.ClassName ?? "", out var baslat))
                throw new InvalidOperationException("ActivityNotFoundException: " + intent.Component?.ClassName);
            baslat(intent, (sonuc, veri) => Dongu.Post(_ => kaynak.Sonuc(requestCode, sonuc, veri), null));
        }

        void Bildir(string metin)
        {
            lock (bildirimler)
                bildirimler.Add(metin);
        }

        void Calistir(Action is_)
        {
            Dongu.Send(_ => is_(), null);
            BostaBekle();
        }

        /// <summary>
        /// Waits until no work is queued and no async handler runs but those awaiting a dialog.
        /// </summary>
        void BostaBekle()
        {
            var sure = Stopwatch.StartNew();
            int sakin = 0;
            while (sure.ElapsedMilliseconds < 30000 && !Kapandi)
            {
                int bekleyenDiyalog;
                lock (diyaloglar)
                    bekleyenDiyalog = diyaloglar.Count(d => d.Bekletir);
                bool bos = Dongu.BekleyenIs == 0 && Dongu.CalisanIslem <= bekleyenDiyalog;
                sakin = bos ? sakin + 1 : 0;
                if (sakin >= 3)
                    return;
                Thread.Sleep(10);
            }
        }

        Page Yaprak()
        {
            Page sayfa = uygulama?.MainPage;
            while (true)
            {
                switch (sayfa)
                {
                    case NavigationPage n: sayfa = n.CurrentPage; break;
                    case MasterDetailPage m: sayfa = m.IsPresented ? m.Master : m.Detail; break;
                    case TabbedPage t: sayfa = t.CurrentPage; break;
                    default: return sayfa;
                }
            }
        }

        static IEnumerable<Element> Agac(Element e)
        {
            yield return e;
            foreach (var cocuk in ((IElementController)e).LogicalChildren.ToList())
                foreach (var alt in Agac(cocuk))
                    yield return alt;
        }

        /// <summary>Marks new elements platform-enabled, shows the current page and lays it out.</summary>
        bool Hazirla()
        {
            if (uygulama?.MainPage == null)
                return false;
            bool degisti = false;
            foreach (var ve in Agac(uygulama.MainPage).OfType<VisualElement>().Where(v => !v.IsPlatformEnabled))
            {
                // Only Buttons get a renderer here; every other visual element is just marked
                // platform-enabled, without a renderer.
                ve.IsPlatformEnabled = true;
                degisti = true;
                if (ve is Button buton && Registrar.Registered.GetHandlerForObject<IRegisterable>(buton) is ButtonRenderer renderer)
                {
                    renderer.SetElement(buton);
                    rendererlar.Add(renderer);
                }
            }
            Page yaprak = Yaprak();
            if (yaprak != gosterilen)
            {
                gosterilen?.SendDisappearing();
                gosterilen = yaprak;
                yaprak.SendAppearing();
                degisti = true;
            }
            yaprak.Layout(new Rectangle(0, 0, EkranGenisligi, EkranYuksekligi));
            foreach (var renderer in rendererlar.OfType<ButtonRenderer>())
                renderer.Draw(new Android.Graphics.Canvas());
            return degisti;
        }

        // ---- Commands ----

        string Uygula(string komut, string arg)
        {
            switch (komut)
            {
                case "show": return null;
                case "quit": Kapat(); return "Çıkıldı.";
                case "back": return Geri();
                case "answer": return Yanitla(arg);
            }
            lock (diyaloglar)
                if (diyaloglar.Count > 0)
                    return "Önce açık diyaloğu yanıtlayın (answer BUTON).";
            string ad = arg.Split(' ')[0];
            string deger = arg.Length > ad.Length ? arg.Substring(ad.Length + 1) : "";
            switch (komut)
            {
                case "tap": return Dokun(arg);
                case "type":
                    if (!(Bul(ad) is Element giris) || !(giris is InputView || giris is SearchBar))
                        return "'" + ad + "' adlı bir giriş alanı yok.";
                    giris.SetValue(giris is SearchBar ? SearchBar.TextProperty : InputView.TextProperty, deger);
                    return null;
                case "select":
                case "refresh":
                    if (!(Bul(ad) is ListView liste))
                        return "'" + ad + "' adlı bir liste yok.";
                    if (komut == "refresh")
                    {
                        if (!liste.IsPullToRefreshEnabled)
                            return "Bu liste yenilenemiyor.";
                        ((IListViewController)liste).SendRefreshing();
                        return null;
                    }
                    var satirlar = liste.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    if (!int.TryParse(deger, out int sira) || sira < 0 || sira >= satirlar.Count)
                        return "Listede " + deger + " sırası yok.";
                    liste.SelectedItem = satirlar[sira];
                    return null;
                case "pick":
                    if (!(Bul(ad) is Picker secici))
                        return "'" + ad + "' adlı bir seçici yok.";
                    if (!int.TryParse(deger, out int secim) || secim < 0 || secim >= secici.Items.Count)
                        return "Seçicide " + deger + " sırası yok.";
                    secici.SelectedIndex = secim;
                    return null;
                case "date":
                    if (!(Bul(ad) is DatePicker tarih))
                        return "'" + ad + "' adlı bir tarih seçici yok.";
                    tarih.Date = DateTime.ParseExact(deger, "yyyy-MM-dd", null);
                    return null;
                case "time":
                    if (!(Bul(ad) is TimePicker saat))
                        return "'" + ad + "' adlı bir saat seçici yok.";
                    saat.Time = TimeSpan.ParseExact(deger, "hh\\:mm", null);
                    return null;
                case "swipe":
                    var kaydirilan = Gorunenler().FirstOrDefault(v => v.GestureRecognizers.OfType<PanGestureRecognizer>().Any());
                    if (kaydirilan == null || (arg != "left" && arg != "right"))
                        return "Kaydırılacak bir şey yok.";
                    IPanGestureController pan = kaydirilan.GestureRecognizers.OfType<PanGestureRecognizer>().First();
                    pan.SendPanStarted(kaydirilan, 1);
                    pan.SendPan(kaydirilan, arg == "left" ? -200 : 200, 0, 1);
                    pan.SendPanCompleted(kaydirilan, 1);
                    return null;
                case "pinch":
                    var buyutulen = Gorunenler().FirstOrDefault(v => v.GestureRecognizers.OfType<PinchGestureRecognizer>().Any());
                    if (buyutulen == null || !double.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double olcek))
                        return "Büyütülecek bir şey yok.";
                    IPinchGestureController pinch = buyutulen.GestureRecognizers.OfType<PinchGestureRecognizer>().First();
                    var orta = new Point(0.5, 0.5);
                    pinch.SendPinchStarted(buyutulen, orta);
                    pinch.SendPinch(buyutulen, olcek, orta);
                    pinch.SendPinchEnded(buyutulen);
                    return null;
            }
            return "Bilinmeyen komut: " + komut;
        }

        Element Bul(string ad)
        {
            Page yaprak = Yaprak();
            return yaprak == null ? null : Agac(yaprak).FirstOrDefault(e => e.StyleId == ad);
        }

        IEnumerable<View> Gorunenler()
        {
            Page yaprak = Yaprak();
            return yaprak == null ? Enumerable.Empty<View>() : Agac(yaprak).OfType<View>().Where(GorunurMu);
        }

        static bool GorunurMu(VisualElement v)
        {
            for (Element e = v; e is VisualElement ve; e = e.Parent)
                if (!ve.IsVisible)
                    return false;
            return true;
        }

        IEnumerable<Page> Ustler(Page yaprak)
        {
            for (Element e = yaprak; e is Page sayfa; e = e.Parent)
                yield return sayfa;
        }

        string Dokun(string arg)
        {
            Page yaprak = Yaprak();
            if (yaprak == null)
                return "Ekranda bir şey yok.";
            var ogeler = Ustler(yaprak).TakeWhile(s => !(s is NavigationPage)).SelectMany(s => s.ToolbarItems);
            var oge = ogeler.FirstOrDefault(t => t.Text == arg);
            if (oge != null)
            {
                ((IMenuItemController)oge).Activate();
                return null;
            }
            var master = Ustler(yaprak).OfType<MasterDetailPage>().FirstOrDefault();
            if (master != null && arg == master.Master.Title && !master.IsPresented && Ustler(yaprak).OfType<NavigationPage>().First().Navigation.NavigationStack.Count == 1)
            {
                master.IsPresented = true;
                return null;
            }
            if (yaprak.Parent is TabbedPage sekmeli && sekmeli.Children.FirstOrDefault(c => c.Title == arg) is Page sekme)
            {
                sekmeli.CurrentPage = sekme;
                return null;
            }
            var gorunenler = Gorunenler().ToList();
            var view = gorunenler.FirstOrDefault(v => v.StyleId == arg)
                ?? gorunenler.OfType<Button>().FirstOrDefault(b => b.Text == arg)
                ?? gorunenler.FirstOrDefault(v => v.GetType().Name == arg && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            if (view is Button buton)
            {
                if (!buton.IsEnabled)
                    return "'" + arg + "' düğmesi pasif.";
                ((IButtonController)buton).SendClicked();
                return null;
            }
            var dokunma = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (dokunma == null)
                return "'" + arg + "' bulunamadı.";
            dokunma.SendTapped(view);
            return null;
        }

        string Geri()
        {
            // Back is refused while any dialog is open, where Android would cancel a cancelable
            // dialog.
            lock (diyaloglar)
                if (diyaloglar.Count > 0)
                    return "Önce açık diyaloğu yanıtlayın (answer BUTON).";
            var master = Ustler(Yaprak()).OfType<MasterDetailPage>().FirstOrDefault();
            if (master != null && master.IsPresented)
            {
                master.IsPresented = false;
                return null;
            }
            if (!uygulama.MainPage.SendBackButtonPressed())
                Kapat();
            return null;
        }

        string Yanitla(string arg)
        {
            Diyalog diyalog;
            lock (diyaloglar)
                diyalog = diyaloglar.LastOrDefault();
            if (diyalog == null)
                return "Açık diyalog yok.";
            string buton = diyalog.Butonlar.Where(b => arg == b || arg.StartsWith(b + " ")).OrderByDescending(b => b.Length).FirstOrDefault();
            if (buton == null)
                return "Diyalogda '" + arg + "' düğmesi yok.";
            if (diyalog.Giris != null && arg.Length > buton.Length)
                diyalog.Giris.Text = arg.Substring(buton.Length + 1);
            lock (diyaloglar)
                diyaloglar.Remove(diyalog);
            diyalog.Yanit?.Invoke(buton);
            return null;
        }

        // ---- Screen ----

        string Yazdir()
        {
            var sb = new StringBuilder();
            Page yaprak = Yaprak();
            if (yaprak != null)
            {
                var ustler = Ustler(yaprak).ToList();
                var sekmeli = yaprak.Parent as TabbedPage;
                sb.AppendLine("=== " + (sekmeli?.Title ?? yaprak.Title) + " (" + yaprak.GetType().Name + ")");
                var master = ustler.OfType<MasterDetailPage>().FirstOrDefault();
                var ogeler = ustler.TakeWhile(s => !(s is NavigationPage)).SelectMany(s => s.ToolbarItems).Select(t => "[" + t.Text + "]").ToList();
                if (master != null && !master.IsPresented && ustler.OfType<NavigationPage>().First().Navigation.NavigationStack.Count == 1)
                    ogeler.Insert(0, "[" + master.Master.Title + "]");
                if (ogeler.Count > 0 && NavigationPage.GetHasNavigationBar(sekmeli ?? yaprak))
                    sb.AppendLine("Araç çubuğu: " + string.Join(" ", ogeler));
                if (sekmeli != null)
                    sb.AppendLine("Sekmeler: " + string.Join(" ", sekmeli.Children.Select(c => c == yaprak ? "<" + c.Title + ">" : c.Title)));
                if (yaprak is ContentPage cp && cp.Content != null)
                    Yaz(cp.Content, sb, "");
            }
            lock (diyaloglar)
            {
                var diyalog = diyaloglar.LastOrDefault();
                if (diyalog != null)
                {
                    sb.AppendLine("--- Diyalog: " + diyalog.Baslik);
                    if (!string.IsNullOrEmpty(diyalog.Mesaj))
                        sb.AppendLine(diyalog.Mesaj);
                    if (diyalog.Giris != null)
                        sb.AppendLine("Giriş" + (diyalog.Giris.InputType == Android.Text.InputTypes.ClassNumber ? " (sayı)" : "") + ": " + diyalog.Giris.Text);
                    sb.AppendLine(string.Join(" ", diyalog.Butonlar.Select(b => "[" + b + "]")));
                }
            }
            lock (bildirimler)
            {
                foreach (var b in bildirimler)
                    sb.AppendLine(b);
                bildirimler.Clear();
            }
            return sb.ToString();
        }

        void Yaz(Element e, StringBuilder sb, string girinti)
        {
            if (e is VisualElement ve && (!ve.IsVisible || ve.Opacity == 0))
                return;
            string ad = string.IsNullOrEmpty(e.StyleId) ? "" : e.StyleId + ": ";
            switch (e)
            {
                case Label l:
                    if (!string.IsNullOrEmpty(l.Text) || ad != "")
                        sb.AppendLine(girinti + ad + l.Text);
                    return;
                case Entry en:
                    sb.AppendLine(girinti + ad + "(Entry) " + (en.IsPassword ? new string('•', (en.Text ?? "").Length) : en.Text));
                    return;
                case SearchBar ara:
                    sb.AppendLine(girinti + ad + "(SearchBar) " + ara.Text);
                    return;
                case Button b:
                    sb.AppendLine(girinti + "[" + b.Text + "]" + (b.IsEnabled ? "" : " (pasif)"));
                    return;
                case Picker p:
                    sb.AppendLine(girinti + ad + "(Picker) " + (p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "-") + " ; " + string.Join(", ", p.Items.Select((s, i) => i + "=" + s)));
                    return;
                case DatePicker d:
                    sb.AppendLine(girinti + ad + "(DatePicker) " + d.Date.ToString("yyyy-MM-dd"));
                    return;
                case TimePicker t:
                    sb.AppendLine(girinti + ad + "(TimePicker) " + t.Time.ToString("hh\\:mm"));
                    return;
                case ActivityIndicator a:
                    if (a.IsRunning)
                        sb.AppendLine(girinti + "(yükleniyor)");
                    return;
                case Image i:
                    sb.AppendLine(girinti + ad + "(resim " + Kaynak(i.Source) + (i.Scale != 1 ? ", ölçek " + i.Scale.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) : "") + ")");
                    return;
                case ListView liste:
                    ListeYaz(liste, sb, girinti, ad);
                    return;
            }
            if (e is View v && v.GestureRecognizers.Count > 0)
                sb.AppendLine(girinti + ad + "(" + v.GetType().Name + ": " + string.Join(", ", v.GestureRecognizers.Select(g => g.GetType().Name.Replace("GestureRecognizer", ""))) + ")");
            foreach (var cocuk in ((IElementController)e).LogicalChildren)
                Yaz(cocuk, sb, girinti);
        }

        void ListeYaz(ListView liste, StringBuilder sb, string girinti, string ad)
        {
            var satirlar = liste.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            sb.AppendLine(girinti + ad + "(liste, " + satirlar.Count + " satır" + (liste.IsRefreshing ? ", yenileniyor" : "") + ")");
            for (int i = 0; i < satirlar.Count; i++)
                sb.AppendLine(girinti + (Equals(liste.SelectedItem, satirlar[i]) ? "* " : "  ") + i + ": " + HucreMetni(liste, satirlar[i]));
        }

        string HucreMetni(ListView liste, object satir)
        {
            if (liste.ItemTemplate == null)
                return satir?.ToString();
            var sablon = liste.ItemTemplate is DataTemplateSelector secici ? secici.SelectTemplate(satir, liste) : liste.ItemTemplate;
            var hucre = (Cell)sablon.CreateContent();
            hucre.BindingContext = satir;
            hucre.Parent = liste;
            var parcalar = new List<string>();
            switch (hucre)
            {
                case ImageCell ic:
                    parcalar.Add(ic.Text);
                    parcalar.Add(ic.Detail);
                    parcalar.Add("(resim " + Kaynak(ic.ImageSource) + ")");
                    break;
                case TextCell tc:
                    parcalar.Add(tc.Text);
                    parcalar.Add(tc.Detail);
                    break;
                case ViewCell vc:
                    if (vc.View.BackgroundColor != Color.Default)
                        parcalar.Add("(renk " + vc.View.BackgroundColor.ToHex() + ")");
                    var alt = new StringBuilder();
                    Yaz(vc.View, alt, "");
                    parcalar.AddRange(alt.ToString().Split('\n').Select(s => s.Trim()));
                    break;
            }
            hucre.Parent = null;
            return string.Join(" | ", parcalar.Where(p => !string.IsNullOrEmpty(p)));
        }

        static string Kaynak(ImageSource kaynak)
        {
            switch (kaynak)
            {
                case FileImageSource dosya:
                    return dosya.File;
                case StreamImageSource akis:
                    using (var stream = akis.Stream(CancellationToken.None).Result)
                    using (var bellek = new MemoryStream())
                    {
                        stream.CopyTo(bellek);
                        byte[] veri = bellek.ToArray();
                        using (var md5 = MD5.Create())
                            return veri.Length + " bayt #" + BitConverter.ToString(md5.ComputeHash(veri), 0, 3).Replace("-", "").ToLowerInvariant();
                    }
                default:
                    return "yok";
            }
        }
    }
}
