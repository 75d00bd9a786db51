/*
 * Lays out four 150×30 boxes in a horizontal WrapLayout 360 wide, with box 1 hidden, and checks
 * where the boxes wrap and how they are spaced.
 */
using EbysNetMobile.Core;
using Xamarin.Forms;
using Xunit;

namespace EbysNetMobile.Tests
{
    public class WrapLayoutTestleri
    {
        [Fact]
        public void SigmayanCocukAltSatiraGecerGizliOlanYerKaplamaz()
        {
            using var ortam = new Ortam();
            var duzen = new WrapLayout { Orientation = StackOrientation.Horizontal, IsPlatformEnabled = true };
            for (int i = 0; i < 4; i++)
                duzen.Children.Add(new BoxView { WidthRequest = 150, HeightRequest = 30, IsPlatformEnabled = true });
            duzen.Children[1].IsVisible = false;

            // Boxes 0 and 2 fit on one row, at x 0 and x 155 with a 5 gap. Box 3 would end at 460,
            // so it wraps to y 35. That gives 30 + 5 + 30 = 65, and the hidden box takes no space.
            Assert.Equal(65, duzen.Measure(360, double.PositiveInfinity).Request.Height);
            duzen.Layout(new Rectangle(0, 0, 360, 100));

            Assert.Equal(new Rectangle(0, 0, 150, 30), duzen.Children[0].Bounds);
            Assert.Equal(new Rectangle(155, 0, 150, 30), duzen.Children[2].Bounds);
            Assert.Equal(new Rectangle(0, 35, 150, 30), duzen.Children[3].Bounds);
        }
    }
}
