/*
 * Shows a plot page's width, height, title, data source reference and duration in text boxes bound
 * to the page model, and turns each edit into a command run through the plot view's controller
 * when a box loses focus. Assigning PlotPage rebinds every box to the new page, and each handler
 * targets that same page. Width, height and duration are parsed again in the handlers, and text
 * that fails to parse or is not positive issues no command, so the model keeps its old value.
 */
using System;
using System.Windows.Controls;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Utils;
using System.Windows.Controls.Primitives;
using System.Windows;
using Page = SatmonPageEditor.Models.Plot.Page;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for PlotPageProperties.xaml
    /// </summary>
    public partial class PlotPageProperties : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Page every binding and command targets; it is assigned only through PlotPage.
        /// </summary>
        private Page mPlotPage;

        #endregion

        #region Singleton

        /// <summary>
        /// Created on the first read of Instance and never replaced afterwards.
        /// </summary>
        private static PlotPageProperties mPlotPageProperties;

        public static PlotPageProperties Instance
        {
            get
            {
                if (mPlotPageProperties == null)
                {
                    mPlotPageProperties = new PlotPageProperties();
                }
                return mPlotPageProperties;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get the panel; when PlotWriteDatasourceRef is
        /// off, the data source reference label and box are collapsed, though their binding and
        /// handler remain.
        /// </summary>
        private PlotPageProperties()
        {
            InitializeComponent();

            if (!Config.Instance.PlotWriteDatasourceRef)
            {
                this.plotPageDatasourceRefLabel.Visibility = System.Windows.Visibility.Collapsed;
                this.plotPageDatasourceRef.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Looked up on every access, so a command goes to whichever controller the view manager
        /// holds at that moment.
        /// </summary>
        private Controllers.PlotController Controller
        {
            get
            {
                return Views.Plot.ViewManager.Instance.Controller;
            }
        }

        /// <summary>
        /// Every assignment, even of the same page, re-creates all bindings against it.
        /// </summary>
        public Models.Plot.Page PlotPage
        {
            get
            {
                return mPlotPage;
            }
            set
            {
                mPlotPage = value;

                CreateBindings();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Example: "800" sets Width to 800; "0", "-5" or "abc" fail the test and no command is
        /// issued.
        /// </summary>
        private void plotPageWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            int width = 0;
            if (Int32.TryParse(plotPageWidth.Text, out width) && (width > 0))
            {
                Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mPlotPage, "Width", width);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Same rule as width: only a positive integer produces a Height command.
        /// </summary>
        private void plotPageHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            int height = 0;
            if (Int32.TryParse(plotPageHeight.Text, out height) && (height > 0))
            {
                Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mPlotPage, "Height", height);
                Controller.ExecuteCommand();

            }
        }

        /// <summary>
        /// Uses a dedicated title command instead of the generic property factory, and runs it on
        /// every focus loss, even when the text is unchanged.
        /// </summary>
        private void plotPageTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            Controller.Command = new ChangePageTitleCommand(mPlotPage, plotPageTitle.Text);
            Controller.ExecuteCommand();
        }

        /// <summary>
        /// No check is made, so any text, including an empty one, is written as the reference.
        /// </summary>
        private void plotPageDatasourceRef_LostFocus(object sender, RoutedEventArgs e)
        {
            Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mPlotPage, "DataSourceRef", plotPageDatasourceRef.Text);
            Controller.ExecuteCommand();
        }

        /// <summary>
        /// Only text that TimeUtils.TryParseTimeSpan accepts becomes a TimeDuration command.
        /// </summary>
        private void plotPageDuration_LostFocus(object sender, RoutedEventArgs e)
        {
            TimeSpan timeDuration;
            if (TimeUtils.TryParseTimeSpan(plotPageDuration.Text, out timeDuration))
            {
                Controller.Command = UpdatePropertyCommandFactory.CreateCommand(mPlotPage, "TimeDuration", timeDuration);
                Controller.ExecuteCommand();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Width and height get an integer-greater-than-zero rule, and duration gets a time span
        /// rule plus a converter between TimeSpan and the box text.
        /// </summary>
        private void CreateBindings()
        {
            DataBindingUtils.CreateBinding(mPlotPage, Page.WidthProperty, plotPageWidth, TextBox.TextProperty,
                ValidationRules.ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());

            DataBindingUtils.CreateBinding(mPlotPage, Page.HeightProperty, plotPageHeight, TextBox.TextProperty,
                ValidationRules.ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());

            DataBindingUtils.CreateBinding(mPlotPage, Models.PageBase.TitleProperty, plotPageTitle, TextBox.TextProperty);

            DataBindingUtils.CreateBinding(mPlotPage, Models.PageBase.DatasourceRefProperty, this.plotPageDatasourceRef, TextBox.TextProperty);

            DataBindingUtils.CreateBinding(mPlotPage, Page.TimeDurationProperty, plotPageDuration, TextBox.TextProperty,
                                    ValidationRules.ValidationRuleFactory.GetTimeSpanValidationRule(),
                                    ConverterFactory.GetTimeSpanToStringConverter());
        }

        /// <summary>
        /// Rebuilds every binding against the current page.
        /// </summary>
        private void UpdateBindings()
        {
            CreateBindings();
        }

        #endregion
    }
}
