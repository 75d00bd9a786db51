// Stand-in for the shared half of Xam.Plugins.Forms.ImageCircle (not served here): an Image
// that the platform draws clipped to a circle.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
