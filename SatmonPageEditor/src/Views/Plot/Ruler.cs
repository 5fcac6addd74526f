using System.Windows;
using System.Windows.Media;

namespace SatmonPageEditor.Views.Plot
{
    /// <summary>
    /// A plain scale drawn beside a plot row (taller than wide: ticks along the height, on the
    /// side facing the plot) or under the plots (wider than tall: ticks along the width, on the
    /// top side). It has no model and no members; it is redrawn whenever its size changes.
    /// </summary>
    public class Ruler : FrameworkElement
    {
        /// <summary>distance between two ticks in pixels</summary>
        private const double mTickSpacing = 10.0;
        /// <summary>every so many ticks a long tick is drawn</summary>
        private const int mLongTickEvery = 5;

        private static readonly Pen mTickPen = CreateTickPen();

        public Ruler()
        {
        }

        private static Pen CreateTickPen()
        {
            Pen pen = new Pen(Brushes.Black, 1.0);
            pen.Freeze();
            return pen;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double width = ActualWidth;
            double height = ActualHeight;
            drawingContext.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, height));

            bool vertical = height > width;
            double length = vertical ? height : width;
            double depth = vertical ? width : height;

            int tick = 0;
            for (double position = 0; position <= length; position += mTickSpacing, tick++)
            {
                double tickLength = (tick % mLongTickEvery == 0) ? depth / 2 : depth / 4;
                if (vertical)
                {
                    drawingContext.DrawLine(mTickPen, new Point(width - tickLength, position), new Point(width, position));
                }
                else
                {
                    drawingContext.DrawLine(mTickPen, new Point(position, 0), new Point(position, tickLength));
                }
            }
        }
    }
}
