/*
 * Builds the WPF view for a procedure page. CreateView(PageBase) turns the page's color strings
 * and column widths into fields, clears the shared wrap panel, and adds one label per ProcTextOnly
 * or ProcParam child. The per-item CreateView and the label builders read those fields, so they
 * depend on the page-level call having run first. A ProcParam becomes a horizontal row of name
 * label, placeholder value label, LED and expected label. The single instance rebuilds the whole
 * view when a width property changes, while text and background reach the view through data
 * bindings without a rebuild.
 */
using SatmonPageEditor.Views;
using System.Windows.Controls;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Utils;
using System.Windows;
using SatmonPageEditor.Models.Procedure;
using SatmonPageEditor.Views.Procedure;
using SatmonPageEditor.Models;
using System.Windows.Media;
using SatmonPageEditor.Commands;
using GALNONIX.Satmon.CoreLib;
using Page = SatmonPageEditor.Models.Procedure.Page;

namespace SatmonPageEditor.Controllers
{
    /// <summary>
    /// Controller for procedure pages.
    /// </summary>
    public class ProcController : ControllerBase
    {
        /// <summary>
        /// Set from the page's color strings in CreateView(PageBase) and read by the label
        /// builders; until that call they are null.
        /// </summary>
        private SolidColorBrush mProcTextOnlyColorBrush;
        private SolidColorBrush mProcParamTextColorBrush;
        private SolidColorBrush mProcParamValueColorBrush;
        private SolidColorBrush mProcParamExpectedColorBrush;

        /// <summary>
        /// Copied from the page on every rebuild and applied as fixed label widths rather than
        /// bound, which is why width changes need the rebuild wired up in the constructor.
        /// </summary>
        private int mTextWidth;
        private int mValueWidth;
        private int mExpectedWidth;
        /// <summary>
        /// The page shown last, kept so the command handler can rebuild it; null before the first
        /// CreateView(PageBase).
        /// </summary>
        private Page mPage;

        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static ProcController mProcController = null;
        /// <summary>
        /// Creates the controller on first access and returns that same object on every later
        /// access.
        /// </summary>
        public static ProcController Instance
        {
            get
            {
                if (mProcController == null)
                {
                    mProcController = new ProcController();
                }

                return mProcController;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain the controller.
        /// </summary>
        private ProcController()
        {
            // recreate the view after update of property TextWidth, ValueWidth, ExpectedWidth
            AfterCommandExecuted +=
                (sender, e) =>
                {
                    // Commands that are not property updates give null here and are ignored.
                    IUpdatePropertyCommand command = e.Command as IUpdatePropertyCommand;

                    if (command != null)
                    {
                        string propName = command.PropertyName;

                        // Names are compared as plain strings. Example: an update of ValueWidth to
                        // 120 reruns CreateView(mPage), which copies 120 into mValueWidth and
                        // rebuilds every row.
                        if ((propName == "TextWidth") ||
                            (propName == "ValueWidth") ||
                            (propName == "ExpectedWidth"))
                        {
                            // A width update that arrives before any page was shown does nothing.
                            if (mPage != null)
                                CreateView(mPage);
                        }
                    }
                };
        }

        /// <summary>
        /// The shared manager owned by ViewManager; clearing the page and adding items both go
        /// through it.
        /// </summary>
        private ProcWrapPanelManager WrapPanelManager
        {
            get
            {
                return ViewManager.Instance.WrapPanelManager;
            }
        }

        /// <summary>
        /// The drag wrap panel whose Background is bound to the page's BackColor.
        /// </summary>
        private WrapPanel WrapPanel
        {
            get
            {
                return ViewManager.Instance.DragWrapPanel;
            }
        }

        /// <summary>
        /// Matches on the exact runtime type, so a subclass of ProcTextOnly or ProcParam falls
        /// through and yields null. Zero margin and padding let the items sit flush in the wrap
        /// panel, and Tag keeps a reference to the model item that the label shows.
        /// </summary>
        public Label CreateView(object obj, FontFamily fontFamily, double fontSize)
        {

            if (obj.GetType() == typeof(ProcTextOnly))
            {
                ProcTextOnly procTextOnly = (ProcTextOnly)obj;

                Label lbl = new Label();
                lbl.Margin = new Thickness(0);
                lbl.Padding = new Thickness(0);
                lbl.FontFamily = fontFamily;
                lbl.FontSize = fontSize;
                lbl.Tag = procTextOnly;
                lbl.Foreground = mProcTextOnlyColorBrush;

                // Binding Content to the model's Text means later text edits appear on the label
                // without rebuilding the page.
                DataBindingUtils.CreateBinding(procTextOnly,
                                               ProcTextOnly.TextProperty,
                                               lbl,
                                               Label.ContentProperty,
                                               ConverterFactory.GetStringToMyStringConverter());

                return lbl;
            }
            else
                if (obj.GetType() == typeof(ProcParam))
                {
                    ProcParam procParam = (ProcParam)obj;

                    Label lbl = new Label();
                    lbl.Margin = new Thickness(0);
                    lbl.Padding = new Thickness(0);
                    lbl.FontFamily = fontFamily;
                    lbl.FontSize = fontSize;
                    lbl.Tag = procParam;

                    // The children stay in a fixed order: name, value placeholder, LED sized to
                    // the font, expected text.
                    StackPanel rowPanel = new StackPanel();
                    rowPanel.Orientation = Orientation.Horizontal;
                    rowPanel.Children.Add(CreateParamNameLabel(procParam, fontFamily, fontSize));
                    rowPanel.Children.Add(CreateValueLabel(procParam, fontFamily, fontSize));
                    rowPanel.Children.Add(CreateLED(fontSize));
                    rowPanel.Children.Add(CreateExpectedLabel(procParam, fontFamily, fontSize));

                    lbl.Content = rowPanel;

                    return lbl;
                }

            // Any other type yields null; the page-level CreateView only ever passes the two types
            // matched above.
            return null;
        }

        private Label CreateParamNameLabel(ProcParam procParam, FontFamily fontFamily, double fontSize)
        {
            Label lbl = new Label();
            lbl.Margin = new Thickness(0);
            lbl.Padding = new Thickness(0);
            lbl.FontFamily = fontFamily;
            lbl.FontSize = fontSize;
            // A fixed width from the page gives every row's name column the same width, so the
            // rows line up.
            lbl.Width = mTextWidth;
            lbl.Foreground = mProcParamTextColorBrush;

            DataBindingUtils.CreateBinding(procParam,
                                           ProcParam.ParamNameProperty,
                                           lbl,
                                           Label.ContentProperty,
                                           ConverterFactory.GetParamNameToMyStringConverter());

            return lbl;
        }

        private Label CreateValueLabel(ProcParam procParam, FontFamily fontFamily, double fontSize)
        {
            Label lbl = new Label();
            lbl.Margin = new Thickness(0);
            lbl.Padding = new Thickness(0);
            lbl.FontFamily = fontFamily;
            lbl.FontSize = fontSize;
            // The content is a fixed dash placeholder, not bound to the parameter; right alignment
            // lines values up on their right edge.
            lbl.HorizontalContentAlignment = HorizontalAlignment.Right;
            lbl.Content = "------------";
            lbl.Foreground = mProcParamValueColorBrush;
            lbl.Width = mValueWidth;

            return lbl;
        }

        private Label CreateExpectedLabel(ProcParam procParam, FontFamily fontFamily, double fontSize)
        {
            Label lbl = new Label();
            lbl.Margin = new Thickness(0);
            lbl.Padding = new Thickness(0);
            lbl.FontFamily = fontFamily;
            lbl.FontSize = fontSize;
            lbl.Foreground = mProcParamExpectedColorBrush;
            lbl.Width = mExpectedWidth;

            // Expected text is bound, so editing it updates the row in place.
            DataBindingUtils.CreateBinding(procParam,
                                           ProcParam.ExpectedTextProperty,
                                           lbl,
                                           Label.ContentProperty,
                                           ConverterFactory.GetStringToMyStringConverter());

            return lbl;
        }

        /// <summary>
        /// A square LED as high and wide as the font size, so it matches the text line; its off
        /// state is red.
        /// </summary>
        private LED CreateLED(double size)
        {
            LED led = new LED();
            led.Width = size;
            led.Height = size;
            led.OffColor = Colors.Red;
            led.BorderWidth = 1;

            return led;
        }

        /// <summary>
        /// Brushes and widths must be set before any child is built, because the builders read them
        /// from fields. The cast throws InvalidCastException when pageBase is not a procedure Page.
        /// </summary>
        public override void CreateView(PageBase pageBase)
        {
            mPage = (Page)pageBase;

            mProcTextOnlyColorBrush = new SolidColorBrush((Color)mColorConverter.ConvertFrom(mPage.ProcTextOnlyColor));
            mProcParamTextColorBrush = new SolidColorBrush((Color)mColorConverter.ConvertFrom(mPage.ProcParamTextColor));
            mProcParamValueColorBrush = new SolidColorBrush((Color)mColorConverter.ConvertFrom(mPage.ProcParamValueColor));
            mProcParamExpectedColorBrush = new SolidColorBrush((Color)mColorConverter.ConvertFrom(mPage.ProcParamExpectedColor));

            mTextWidth = mPage.TextWidth;
            mValueWidth = mPage.ValueWidth;
            mExpectedWidth = mPage.ExpectedWidth;

            // Removes the previous items first, so a rebuild does not add them a second time.
            WrapPanelManager.Clear();

            // Sets the initial background here; later BackColor changes arrive through the binding
            // on the drag wrap panel below.
            WrapPanelManager.Background = new SolidColorBrush((Color)mColorConverter.ConvertFrom(mPage.BackColor));

            // Every item of the page shares one font family and size.
            FontFamily fontFamily = new FontFamily(mPage.FontName);
            double fontSize = mPage.FontSize;

            // Children of any other type are skipped and get no view.
            foreach (ProcBase procBase in mPage.Children)
            {
                if (procBase.GetType() == typeof(ProcTextOnly))
                {
                    ProcTextOnly procTextOnly = (ProcTextOnly)procBase;

                    Label lbl = CreateView(procTextOnly, fontFamily, fontSize);
                    WrapPanelManager.AddItem(lbl);
                }
                else if (procBase.GetType() == typeof(ProcParam))
                {
                    ProcParam procParam = (ProcParam)procBase;

                    Label lbl = CreateView(procParam, fontFamily, fontSize);
                    WrapPanelManager.AddItem(lbl);
                }
            }

            DataBindingUtils.CreateBinding(mPage,
                                          Page.BackColorProperty,
                                          WrapPanel,
                                          WrapPanel.BackgroundProperty,
                                          ConverterFactory.GetStringToBrushConverter());


            // for invalidation check:
            mPage.OnCheckPageForInvalidItems -= WrapPanelManager.OnCheckPageForInvalidItems;
            // Together with the removal just above, this leaves exactly one subscription however
            // often the same page is rebuilt.
            mPage.OnCheckPageForInvalidItems += WrapPanelManager.OnCheckPageForInvalidItems;
        }
    }
}
