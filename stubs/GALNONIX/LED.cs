// Stand-in for the lamp control LED of the Satmon display runtime (GALNONIX.Satmon.CoreLib), which
// is outside code and on no registry. The editor (Controllers/ProcController.cs) only places an LED
// in procedure rows, sets Width, Height, OffColor and BorderWidth, and never switches it on, so the
// stand-in draws a square lamp in its off colour with a border.
using System.Windows;
using System.Windows.Media;

namespace GALNONIX.Satmon.CoreLib
{
    /// <summary>
    /// A square lamp, drawn in its off colour.
    /// </summary>
    public class LED : FrameworkElement
    {
        private Color mOffColor = Colors.Gray;
        private int mBorderWidth = 1;

        public Color OffColor
        {
            get { return mOffColor; }
            set
            {
                mOffColor = value;
                InvalidateVisual();
            }
        }

        public int BorderWidth
        {
            get { return mBorderWidth; }
            set
            {
                mBorderWidth = value;
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double size = System.Math.Min(ActualWidth, ActualHeight);
            if (size <= 0)
                return;
            // The pen is centred on the outline, so the square is inset by half its width to stay
            // inside the element.
            double inset = mBorderWidth / 2.0;
            Rect lamp = new Rect(inset, inset, System.Math.Max(0, size - mBorderWidth), System.Math.Max(0, size - mBorderWidth));
            Pen border = mBorderWidth > 0 ? new Pen(Brushes.Black, mBorderWidth) : null;
            drawingContext.DrawRectangle(new SolidColorBrush(mOffColor), border, lamp);
        }
    }
}
