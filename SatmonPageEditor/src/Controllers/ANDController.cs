/*
 * Builds the editable view of an alphanumeric page on a character grid. CreateView(PageBase)
 * measures one character cell from the page font, sizes the canvas to Cols by Rows cells, then
 * turns each text item into a Label placed at its cell and each line item into a Line shape. The
 * other two CreateView overloads make those views and bind model properties to view properties
 * through DataBindingUtils. The measured cell size is kept in GridWidth and GridHeight and also
 * given to CanvasManager, whose grid values the Line overload reads.
 */
using SatmonPageEditor.Views.Alphanumeric;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Utils;
using SizeF = System.Drawing.SizeF;

namespace SatmonPageEditor.Controllers
{
    /// <summary>
    /// One shared instance, created on first use of Instance; the private constructor blocks any
    /// other construction.
    /// </summary>
    public class ANDController : ControllerBase
    {
        private double mGridWidth;
        private double mGridHeight;
        private static ANDController mController;

        public static ANDController Instance
        {
            get
            {
                if (mController == null)
                {
                    mController = new ANDController();
                }
                return mController;
            }
        }

        private ANDController()
        {
        }

        /// <summary>
        /// Zero until CreateView(PageBase) has run; afterwards the pixel size of one character cell
        /// in the current page font.
        /// </summary>
        public double GridWidth => mGridWidth;

        public double GridHeight => mGridHeight;

        public CanvasManager CanvasManager
        {
            get
            {
                return ViewManager.Instance.CanvasManager;
            }
        }

        public DragCanvas DragCanvas
        {
            get
            {
                return ViewManager.Instance.DragCanvas;
            }
        }

        /// <summary>
        /// Builds the Label for one text item. The branch is chosen by exact runtime type, so a
        /// subclass of these types gets no content, only the color bindings and Tag. FixedAlpha
        /// content follows its Text through a binding, while StaticAlpha content is set once.
        /// </summary>
        public Label CreateView(AlphaBase model, FontFamily fontFamily, double fontSize)
        {
            Label view = new Label();
            view.Margin = new Thickness(0);
            view.Padding = new Thickness(0);
            view.FontFamily = fontFamily;
            view.FontSize = fontSize;
            if (model.GetType() == typeof(FixedAlpha))
            {
                DataBindingUtils.CreateBinding(model, FixedAlpha.TextProperty, view, Label.ContentProperty, ConverterFactory.GetStringToMyStringConverter());
            }
            else
            {
                if (model.GetType() == typeof(StaticAlpha))
                {
                    StaticAlpha alpha = (StaticAlpha)model;
                    // A single underscore in Label content is read as an access-key marker and is
                    // not shown. Doubling it makes the underscore display literally. For example,
                    // "A_B" is set as "A__B". Without a resolved text (no database, or no '!'
                    // in the name) the parameter name is shown.
                    view.Content = (alpha.Text ?? alpha.ParamName).Replace("_", "__");
                }
                else
                {
                    if (model.GetType() == typeof(StateIndicator))
                    {
                        StateIndicator alpha = (StateIndicator)model;
                        // Content starts as Length spaces, and the binding keeps it tied to Length
                        // afterwards; for example, Length 5 gives five spaces. The shared tooltip
                        // instance gets its opening handler added once for each view made here.
                        view.Content = new string(' ', alpha.Length);
                        var toolTip = ToolTips.OutputAlphaToolTip.Instance;
                        view.ToolTip = toolTip;
                        view.ToolTipOpening += toolTip.OnToolTipOpening;
                        DataBindingUtils.CreateBinding(alpha, StateIndicator.LengthProperty, view, Label.ContentProperty, ConverterFactory.GetIntToWhitespaceConverter());
                    }
                    else
                    {
                        if (model.GetType() == typeof(OutputAlpha))
                        {
                            OutputAlpha alpha = (OutputAlpha)model;
                            // Same pattern with dashes: Length 3 shows "---", which makes an
                            // output field visible on the canvas.
                            view.Content = new string('-', alpha.Length);
                            var toolTip = ToolTips.OutputAlphaToolTip.Instance;
                            view.ToolTip = toolTip;
                            view.ToolTipOpening += toolTip.OnToolTipOpening;
                            DataBindingUtils.CreateBinding(alpha, OutputAlpha.LengthProperty, view, Label.ContentProperty, ConverterFactory.GetIntToDashStringConverter());
                        }
                    }
                }
            }
            // Colors are bound for every model type, including one that matched no branch above.
            DataBindingUtils.CreateBinding(model, SatmonPageEditor.Models.Alphanumeric.AlphaBase.ForeColorProperty, view, Control.ForegroundProperty, ConverterFactory.GetStringToBrushConverter());
            DataBindingUtils.CreateBinding(model, SatmonPageEditor.Models.Alphanumeric.AlphaBase.BackColorProperty, view, Control.BackgroundProperty, ConverterFactory.GetStringToBrushConverter());
            // Tag carries the model, so code holding only the view can reach the item it shows.
            view.Tag = model;
            return view;
        }

        /// <summary>
        /// Builds the shape for a line item. Its end points come only from the bindings, which is
        /// why the page build adds it at canvas position 0,0.
        /// </summary>
        public System.Windows.Shapes.Line CreateView(Models.Alphanumeric.Line line)
        {
            System.Windows.Shapes.Line view = new System.Windows.Shapes.Line();

            view.Tag = line;

            // X values are scaled with the cell width and Y values with the cell height, so the
            // grid size must already be set on CanvasManager; CreateView(PageBase) sets it before
            // making any line.
            var xScale = new ScaleConverter(CanvasManager.Instance.GridWidth);
            var yScale = new ScaleConverter(CanvasManager.Instance.GridHeight);

            DataBindingUtils.CreateBinding(line, Models.Alphanumeric.Line.X1Property, view, System.Windows.Shapes.Line.X1Property, xScale);
            DataBindingUtils.CreateBinding(line, Models.Alphanumeric.Line.Y1Property, view, System.Windows.Shapes.Line.Y1Property, yScale);
            DataBindingUtils.CreateBinding(line, Models.Alphanumeric.Line.X2Property, view, System.Windows.Shapes.Line.X2Property, xScale);
            DataBindingUtils.CreateBinding(line, Models.Alphanumeric.Line.Y2Property, view, System.Windows.Shapes.Line.Y2Property, yScale);
            // Thickness has no converter, so it is used as given and not scaled to the grid.
            DataBindingUtils.CreateBinding(line, Models.Alphanumeric.Line.ThicknessProperty, view, System.Windows.Shapes.Line.StrokeThicknessProperty);
            DataBindingUtils.CreateBinding(line, Models.Alphanumeric.Line.ColorProperty, view, System.Windows.Shapes.Line.StrokeProperty, ConverterFactory.GetStringToBrushConverter());
            return view;
        }

        public override void CreateView(Models.PageBase pageBase)
        {
            // Throws InvalidCastException for any page that is not an alphanumeric Page.
            Models.Alphanumeric.Page page = (Models.Alphanumeric.Page)pageBase;
            // Old items go first, so the canvas holds only this page's views.
            CanvasManager.Clear();

            CanvasManager.Background = new SolidColorBrush((Color)mColorConverter.ConvertFrom(page.BackColor));
            FontFamily fontFamily = new FontFamily(page.FontName);
            double fontSize = page.FontSize;
            SizeF cellSize = GetCellSize(fontFamily, fontSize, Brushes.White);

            mGridWidth = cellSize.Width;
            mGridHeight = cellSize.Height;

            // For example, 80 columns and 24 rows with a 7 by 14 pixel cell give a 560 by 336
            // canvas.
            CanvasManager.Width = page.Cols * mGridWidth;
            CanvasManager.Height = page.Rows * mGridHeight;
            CanvasManager.GridWidth = cellSize.Width;
            CanvasManager.GridHeight = cellSize.Height;

            // Hidden rectangle used as the drag-selection marker. Its fill is the system highlight
            // color at alpha 128 of 255, about half transparent, and the maximum Z index keeps it
            // above every item.
            Rectangle selection = new Rectangle();
            selection.Name = "dragRect";
            selection.Visibility = Visibility.Hidden;
            Color fillColor = System.Windows.SystemColors.HighlightColor;
            fillColor.A = 128;
            selection.Fill = new SolidColorBrush(fillColor);
            selection.Stroke = new SolidColorBrush(System.Windows.SystemColors.HighlightColor);
            Panel.SetZIndex(selection, int.MaxValue);
            CanvasManager.Selection = selection;


            // Each text item is placed at its 1-based cell: Col 1, Row 1 lands at 0,0, and Col 3,
            // Row 2 with a 7 by 14 cell lands at 14,14. Children of any other type get no view.
            foreach (Models.ModelBase obj in page.Children)
            {
                if (obj.GetType() == typeof(FixedAlpha))
                {
                    FixedAlpha alpha = (FixedAlpha)obj;
                    Label label = CreateView(alpha, fontFamily, fontSize);
                    CanvasManager.AddItem(label, cellSize.Width * (alpha.Col - 1), cellSize.Height * (alpha.Row - 1));
                }
                if (obj.GetType() == typeof(StaticAlpha))
                {
                    StaticAlpha alpha = (StaticAlpha)obj;
                    Label label = CreateView(alpha, fontFamily, fontSize);
                    CanvasManager.AddItem(label, cellSize.Width * (alpha.Col - 1), cellSize.Height * (alpha.Row - 1));
                }
                if (obj.GetType() == typeof(OutputAlpha))
                {
                    OutputAlpha alpha = (OutputAlpha)obj;
                    Label label = CreateView(alpha, fontFamily, fontSize);
                    CanvasManager.AddItem(label, cellSize.Width * (alpha.Col - 1), cellSize.Height * (alpha.Row - 1));
                }
                if (obj.GetType() == typeof(StateIndicator))
                {
                    StateIndicator alpha = (StateIndicator)obj;
                    Label label = CreateView(alpha, fontFamily, fontSize);
                    CanvasManager.AddItem(label, cellSize.Width * (alpha.Col - 1), cellSize.Height * (alpha.Row - 1));
                }
                if (obj.GetType() == typeof(Models.Alphanumeric.Line))
                {
                    Models.Alphanumeric.Line line = (Models.Alphanumeric.Line)obj;
                    System.Windows.Shapes.Line view = CreateView(line);
                    CanvasManager.AddItem(view, 0, 0);
                }
            }

            // The canvas background above is set once from the page color; this binding keeps the
            // drag canvas background following BackColor.
            DataBindingUtils.CreateBinding(page, Models.PageBase.BackColorProperty, DragCanvas, Panel.BackgroundProperty, ConverterFactory.GetStringToBrushConverter());

            // Removed first, so building the same page more than once keeps one subscription each.
            page.OnCheckPageForInvalidItems -= CanvasManager.OnCheckPageForInvalidItems;
            page.OnCheckPageForInvalidItems += CanvasManager.OnCheckPageForInvalidItems;
            page.OnCheckPageForOverlappingItems -= CanvasManager.OnCheckPageForOverlappingItems;
            page.OnCheckPageForOverlappingItems += CanvasManager.OnCheckPageForOverlappingItems;
        }

        /// <summary>
        /// Measures a run of 80 'E' characters in the given font and size and divides its width by
        /// 80 to get one character's width, with the text's height as the cell height. For example,
        /// a 560 pixel run gives a 7 pixel cell. For a fixed-pitch font this is the width of every
        /// character.
        /// </summary>
        private static SizeF GetCellSize(FontFamily fontFamily, double fontSize, Brush foreground)
        {
            System.Windows.Media.FormattedText text = new System.Windows.Media.FormattedText(
                new string('E', 80),
                System.Globalization.CultureInfo.InvariantCulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                fontSize,
                foreground);
            return new SizeF((float)text.Width / 80f, (float)text.Height);
        }
    }
}
