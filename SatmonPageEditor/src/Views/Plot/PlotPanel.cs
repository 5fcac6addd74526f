/*
 * Abstract, cloneable grid base for plot views. Its background is a brush that paints a TextBlock
 * showing mPlotType, with colours chosen by selection and transparency.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Views.Plot
{
	public abstract class PlotPanel : Grid, ICloneable
	{
		/// <summary>
		/// Label shown in the background; subclasses set it, and it stays empty otherwise.
		/// </summary>
		protected string mPlotType = String.Empty;

		public abstract object Clone();

		protected PlotPanel()
        {
        }
		/// <summary>
		/// Selection swaps the text and background colours. The transparent variants use alpha 128,
		/// about half opacity.
		/// </summary>
		public void SetBackground(bool selected, bool transparent)
		{
			if (selected)
			{
				if (transparent)
				{
					SetBackground(mPlotType, ColorUtils.GetTransparentColor(Colors.Black, 128), ColorUtils.GetTransparentColor(Colors.DarkBlue, 128));
				}
				else
				{
					SetBackground(mPlotType, Colors.Black, Colors.DarkBlue);
				}
			}
			else
			{
				if (transparent)
				{
					SetBackground(mPlotType, ColorUtils.GetTransparentColor(Colors.DarkBlue, 128), ColorUtils.GetTransparentColor(Colors.Black, 128));
				}
				else
				{
					SetBackground(mPlotType, Colors.DarkBlue, Colors.Black);
				}
			}
		}
		private void SetBackground(string text, Color foreground, Color background)
		{
			// A VisualBrush stretches by default, so the label text is scaled to fill the whole
			// panel.
			VisualBrush brush = new VisualBrush();
			TextBlock textBlock = new TextBlock();
			textBlock.Text = text;
			FontSizeConverter converter = new FontSizeConverter();
			textBlock.FontSize = (double)converter.ConvertFromString("10pt");
			textBlock.Padding = new System.Windows.Thickness(10);
			textBlock.Foreground = new SolidColorBrush(foreground);
			textBlock.Background = new SolidColorBrush(background);

			brush.Visual = textBlock;
			this.Background = brush;
		}
	}
}
