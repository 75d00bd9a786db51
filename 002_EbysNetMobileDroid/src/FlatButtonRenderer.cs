using Android.Content;
using Android.Graphics;
using EbysNetMobile.Core;
using EbysNetMobile.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Button), typeof(FlatButtonRenderer))]
namespace EbysNetMobile.Droid
{
    public class FlatButtonRenderer : ButtonRenderer
    {
        Button btn;

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control != null && e.NewElement != null)
            {
                // Pins the button to the top of its layout slot so it is not stretched vertically.
                // This only runs once a native control exists and while an element is attached.
                e.NewElement.VerticalOptions = LayoutOptions.Start;

            }
        }
    }
}
