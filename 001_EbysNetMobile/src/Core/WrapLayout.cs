/*
 * Arranges the visible children in lines along Orientation, which is vertical by default. A new
 * line starts when the next child would run past the available width (horizontal) or height
 * (vertical), and a gap of 5 separates children and lines. OnMeasure runs the shared walk
 * Yerlestir without placing anything, only to report the size. LayoutChildren runs the same walk
 * again at the given origin and places each child. Changing Orientation invalidates the layout, so
 * both passes are redone.
 */
using System;
using Xamarin.Forms;

namespace EbysNetMobile.Core
{
    /// <summary>
    /// Places its children one after another in Orientation's direction and wraps them to a new
    /// row (or column) when the space runs out.
    /// </summary>
    public class WrapLayout : Layout<View>
    {
        /// <summary>
        /// Added after every child along a line and between consecutive lines.
        /// </summary>
        const double Aralik = 5;

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(WrapLayout), StackOrientation.Vertical,
                propertyChanged: (bindable, eski, yeni) => ((WrapLayout)bindable).InvalidateLayout());

        public StackOrientation Orientation
        {
            get { return (StackOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // With an infinite constraint on the wrapping axis no child ever wraps, because ana +
            // uzunluk can never exceed the limit.
            Size boyut = Yerlestir(0, 0, widthConstraint, heightConstraint, false);
            return new SizeRequest(boyut);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Yerlestir(x, y, width, height, true);
        }

        /// <summary>
        /// Walks the visible children, wrapping when the next one does not fit; places them when
        /// yerlestir is true. Returns the size the children take.
        /// </summary>
        Size Yerlestir(double x, double y, double width, double height, bool yerlestir)
        {
            bool yatay = Orientation == StackOrientation.Horizontal;
            double sinir = yatay ? width : height;
            double ana = 0, capraz = 0, satirKalinligi = 0, enUzun = 0;

            foreach (View child in Children)
            {
                if (!child.IsVisible)
                    continue;
                // Each child is measured against the whole constraint, not against the space left
                // on the current line.
                SizeRequest istek = child.Measure(width, height, MeasureFlags.IncludeMargins);
                double uzunluk = yatay ? istek.Request.Width : istek.Request.Height;
                double kalinlik = yatay ? istek.Request.Height : istek.Request.Width;

                // The ana > 0 test keeps an over-long child alone on its own line instead of
                // leaving an empty line before it. Example, horizontal with width 100 and children
                // 40, 40 and 30 wide: the third would start at 90 and end at 120, so it wraps to a
                // new line.
                if (ana > 0 && ana + uzunluk > sinir)
                {
                    capraz += satirKalinligi + Aralik;
                    ana = 0;
                    satirKalinligi = 0;
                }

                if (yerlestir)
                {
                    Rectangle alan = yatay
                        ? new Rectangle(x + ana, y + capraz, istek.Request.Width, istek.Request.Height)
                        : new Rectangle(x + capraz, y + ana, istek.Request.Width, istek.Request.Height);
                    LayoutChildIntoBoundingRegion(child, alan);
                }

                ana += uzunluk + Aralik;
                // Subtracting Aralik drops the trailing gap, so the reported length is the longest
                // line's content without the gap after its last child.
                enUzun = Math.Max(enUzun, ana - Aralik);
                satirKalinligi = Math.Max(satirKalinligi, kalinlik);
            }

            double toplamCapraz = capraz + satirKalinligi;
            return yatay ? new Size(enUzun, toplamCapraz) : new Size(toplamCapraz, enUzun);
        }
    }
}
