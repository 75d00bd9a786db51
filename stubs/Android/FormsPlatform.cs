// Stand-in for the Xamarin.Forms Android platform (Xamarin.Forms.Platform.Android): Forms.Init,
// FormsAppCompatActivity, ButtonRenderer and the platform services, played plainly on the device
// stand-in (Cihaz).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.OS;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
            DependencyService.Register<IDeserializer, Platform.Android.Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.SetCurrentApplication(application);
            Cihaz.Current.UygulamaYukle(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            application.SendStart();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public TElement OldElement { get; }
        public TElement NewElement { get; }

        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }
    }

    /// <summary>The native control of a shown Button.</summary>
    public class AppCompatButton
    {
    }

    public class ButtonRenderer : IRegisterable
    {
        public Button Element { get; private set; }
        public AppCompatButton Control { get; private set; }

        public void SetElement(Button element)
        {
            var eski = Element;
            Element = element;
            Control = new AppCompatButton();
            OnElementChanged(new ElementChangedEventArgs<Button>(eski, element));
        }

        public void Draw(global::Android.Graphics.Canvas canvas) => OnDraw(canvas);

        protected virtual void OnElementChanged(ElementChangedEventArgs<Button> e) { }

        protected virtual void OnDraw(global::Android.Graphics.Canvas canvas) { }
    }

    public class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(Cihaz.EkranGenisligi * ScalingFactor, Cihaz.EkranYuksekligi * ScalingFactor);
        public override Size ScaledScreenSize => new Size(Cihaz.EkranGenisligi, Cihaz.EkranYuksekligi);
        public override double ScalingFactor => 3;
    }

    public class ResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// This stub gives an empty dictionary, so no system styles are found; Xamarin.Forms on
        /// Android fills it with its built-in text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Keeps Application.Properties in a file in the device's data folder.</summary>
    public class Deserializer : IDeserializer
    {
        static string Dosya => Path.Combine(Cihaz.Current.VeriKlasoru, "Properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> degerler = File.Exists(Dosya)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Dosya))
                : new Dictionary<string, object>();
            return Task.FromResult(degerler);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(Dosya, JsonConvert.SerializeObject(properties));
            return Task.CompletedTask;
        }
    }

    class AndroidTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => Cihaz.Current.Dongu.Post(__ => SendSignals(), null), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Cihaz.Current.Dongu.AnaIsParcacigindaMi;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light in this stub; Xamarin.Forms on Android follows the device's night mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Cihaz.Current.Dongu.Post(_ => action(), null);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// The cancellation token is ignored here, so cancelling does not stop the download;
        /// Xamarin.Forms on Android passes it to the HTTP request.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri);

        /// <summary>
        /// Throws in this stub, whereas Xamarin.Forms on Android returns an isolated-storage file
        /// for the app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        /// <summary>
        /// Only writes the address to the device log here; Xamarin.Forms on Android opens it by
        /// starting a view intent.
        /// </summary>
        public void OpenUriAction(Uri uri) => Cihaz.Current.Gunluk("Açılan adres: " + uri);

        public void QuitApplication() => Cihaz.Current.Kapat();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Cihaz.Current.Dongu.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        /// <summary>
        /// The size a native view would ask for: text by its length in the font size, fixed
        /// heights for the input views, and what is offered for lists.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double genislik = double.IsInfinity(widthConstraint) ? Cihaz.EkranGenisligi : widthConstraint;
            switch (view)
            {
                case Label label:
                    return MetinBoyutu(label.Text, label.FontSize, genislik, 0);
                case Button button:
                    return MetinBoyutu(button.Text, button.FontSize, genislik, 16);
                case Entry _:
                case SearchBar _:
                case Picker _:
                case DatePicker _:
                case TimePicker _:
                case Editor _:
                    return new SizeRequest(new Size(genislik, 48), new Size(40, 48));
                case ActivityIndicator _:
                    return new SizeRequest(new Size(40, 40));
                case Image image:
                    return image.Source == null ? new SizeRequest(new Size(0, 0)) : new SizeRequest(new Size(100, 100), new Size(0, 0));
                default:
                    return new SizeRequest(new Size(genislik, double.IsInfinity(heightConstraint) ? Cihaz.EkranYuksekligi : heightConstraint), new Size(40, 40));
            }
        }

        static SizeRequest MetinBoyutu(string metin, double yaziBoyutu, double genislik, double kenar)
        {
            double harf = (yaziBoyutu > 0 ? yaziBoyutu : 14) * 0.55;
            double satirGenisligi = (metin ?? "").Length * harf + 2 * kenar;
            int satir = Math.Max(1, (int)Math.Ceiling(satirGenisligi / Math.Max(genislik, 1)));
            double yukseklik = satir * (yaziBoyutu > 0 ? yaziBoyutu : 14) * 1.4 + kenar;
            return new SizeRequest(new Size(Math.Min(satirGenisligi, genislik), yukseklik));
        }
    }
}
