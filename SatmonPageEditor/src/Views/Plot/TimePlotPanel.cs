using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SatmonPageEditor.Views.Plot
{
    /// <summary>
    /// A grid with one row per plot line. Rows use the default star height, so the lines share the
    /// panel height equally.
    /// </summary>
    public class TimePlotPanel : PlotPanel
    {
        public TimePlotPanel(List<FrameworkElement> plotLines)
        {
            mPlotType = "Time Plot";
            Background = Brushes.White;

            foreach (FrameworkElement child in plotLines)
            {
                RowDefinition row = new RowDefinition();
                RowDefinitions.Add(row);
            }

            // Each line goes in the row with its own index, so the rows keep the order of
            // plotLines.
            for (int i = 0; i < plotLines.Count; ++i)
            {
                FrameworkElement line = plotLines[i];
                Grid.SetRow(line, i);
                Children.Add(line);
            }

            SetBackground(false, false);
        }

        /// <summary>
        /// The clone holds placeholder rectangles instead of the real line views. Children that are
        /// not TimePlotLine are skipped, and a Tag that is not a TimePlot gives a clone
        /// with no rows.
        /// </summary>
        public override object Clone()
        {
            // Create fake lines for the clone. 
            List<FrameworkElement> fakeLines = new List<FrameworkElement>();
            SatmonPageEditor.Models.Plot.TimePlot model = Tag as SatmonPageEditor.Models.Plot.TimePlot;
            if (model != null)
            {
                // Add a Rectangle for each child...
                foreach (SatmonPageEditor.Models.ModelBase child in model.Children)
                {
                    SatmonPageEditor.Models.Plot.TimePlotLine line = child as SatmonPageEditor.Models.Plot.TimePlotLine;
                    if (line != null)
                    {
                        System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle();
                        // Each placeholder is a 4-pixel bar in the line's own color, with 128
                        // passed to GetTransparentColor.
                        rectangle.Height = 4;
                        rectangle.Tag = line;

                        // Color rectangle in a transparent version of the Plot Lines color.
                        rectangle.Fill = new SolidColorBrush(SatmonPageEditor.Utils.ColorUtils.GetTransparentColor(
                            SatmonPageEditor.Utils.ColorUtils.ConvertColor(
                            SatmonPageEditor.Utils.ColorUtils.ParseColor(line.LineColor)), 128));

                        fakeLines.Add(rectangle);
                    }
                }
            }
            TimePlotPanel panel = new TimePlotPanel(fakeLines);

            panel.SetBackground(true, true);
            // RenderSize is copied so the clone reports the original's size before any layout
            // pass.
            panel.RenderSize = RenderSize;
            // The clone refers to the same model object as this panel; the model itself is not
            // copied.
            panel.Tag = Tag;

            return panel;
        }
    }
}
