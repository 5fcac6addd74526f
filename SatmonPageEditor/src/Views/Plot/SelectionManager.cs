/*
 * SelectionManager keeps the plot page's selection in one lazily created instance, using the
 * selected list and last-selected element held by the base class. AddItem collapses all six
 * property panels, then shows, binds and titles the one whose model type matches the item's Tag.
 * It then records the item and highlights it according to its element type. Clear reverses the
 * highlights and empties the list but leaves the visible panel and its header as they are.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.UserControls;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Views.Plot
{
    /// <summary>
    /// Selection of the plot page: whole plots (PlotPanel) and plot lines (the line swatch
    /// rectangles inside a PlotPanel). Selecting an item shows the property panel of its model
    /// kind and collapses the other five.
    /// </summary>
    public class SelectionManager : SelectionManagerBase
    {
        #region Vars
        /// <summary>singleton instance</summary>
        private static SelectionManager mSelectionManager = null;
        #endregion

        #region Attributes
        /// <summary>Singleton instance</summary>
        public static SelectionManager Instance
        {
            get
            {
                // The instance is created on the first read of Instance and returned unchanged on
                // every later read.
                if (mSelectionManager == null)
                {
                    mSelectionManager = new SelectionManager();
                }
                return mSelectionManager;
            }
        }

        /// <summary>Not used on plot pages</summary>
        public override Rect BoundingRect
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Each of these six properties looks its panel up through ViewManager.Instance on every
        /// access; none of the panels is stored in this class.
        /// </summary>
        private TimePlotProperties TimePlotProperties
        {
            get { return ViewManager.Instance.TimePlotProperties; }
        }
        private TimePlotLineProperties TimePlotLineProperties
        {
            get { return ViewManager.Instance.TimePlotLineProperties; }
        }
        private ParametricPlotProperties ParametricPlotProperties
        {
            get { return ViewManager.Instance.ParametricPlotProperties; }
        }
        private ParametricPlotLineProperties ParametricPlotLineProperties
        {
            get { return ViewManager.Instance.ParametricPlotLineProperties; }
        }
        private PolarPlotProperties PolarPlotProperties
        {
            get { return ViewManager.Instance.PolarPlotProperties; }
        }
        private PolarPlotLineProperties PolarPlotLineProperties
        {
            get { return ViewManager.Instance.PolarPlotLineProperties; }
        }
        #endregion

        /// <summary>Constructor; it must not touch ViewManager.Instance (see ViewManager)</summary>
        private SelectionManager()
        {
        }

        /// <summary>
        /// Removes the highlight from every selected item and empties the selection. The property
        /// panels are left as they are.
        /// </summary>
        public override void Clear()
        {
            // Each item is tested for PlotPanel and for Rectangle separately. An element of any
            // other type keeps its look but is still dropped from the list by the Clear call
            // below.
            foreach (FrameworkElement selectedItem in mSelectedItems)
            {
                PlotPanel plotPanel = selectedItem as PlotPanel;
                if (plotPanel != null)
                {
                    // This is the same SetBackground(false, false) call the TimePlotPanel
                    // constructor makes to give a new panel its initial background.
                    plotPanel.SetBackground(false, false);
                }
                Rectangle lineSwatch = selectedItem as Rectangle;
                if (lineSwatch != null)
                {
                    // Setting Stroke to null removes the white outline that AddItem sets on a
                    // selected line swatch.
                    lineSwatch.Stroke = null;
                }
            }
            mSelectedItems.Clear();
            mLastSelectedItem = null;
        }

        /// <summary>
        /// Shows and binds the property panel for the item's model (its Tag) and highlights the
        /// item: a plot panel gets the selected background, a line swatch a white outline.
        /// </summary>
        public override void AddItem(FrameworkElement item)
        {
            // The element is recorded as last selected even when its Tag matches none of the six
            // model types below.
            mLastSelectedItem = item;

            // All six panels are collapsed first, so at most one is visible once the chain below
            // has run. If the Tag matches no type, every panel stays collapsed and the expander
            // header keeps its old text.
            TimePlotProperties.Visibility = Visibility.Collapsed;
            TimePlotLineProperties.Visibility = Visibility.Collapsed;
            ParametricPlotProperties.Visibility = Visibility.Collapsed;
            ParametricPlotLineProperties.Visibility = Visibility.Collapsed;
            PolarPlotProperties.Visibility = Visibility.Collapsed;
            PolarPlotLineProperties.Visibility = Visibility.Collapsed;

            if (item.Tag is TimePlot)
            {
                // Every branch runs the same steps: it assigns the model, calls CreateBindings,
                // makes the panel visible and sets the header. Only the panel, the cast and the
                // header text differ between branches.
                TimePlotProperties.Plot = (TimePlot)item.Tag;
                TimePlotProperties.CreateBindings();
                TimePlotProperties.Visibility = Visibility.Visible;
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Time Plot Properties");
            }
            else if (item.Tag is TimePlotLine)
            {
                TimePlotLineProperties.PlotLine = (TimePlotLine)item.Tag;
                TimePlotLineProperties.CreateBindings();
                TimePlotLineProperties.Visibility = Visibility.Visible;
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Time Plot Line Properties");
            }
            else if (item.Tag is ParametricPlot)
            {
                ParametricPlotProperties.Plot = (ParametricPlot)item.Tag;
                ParametricPlotProperties.CreateBindings();
                ParametricPlotProperties.Visibility = Visibility.Visible;
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Parametric Plot Properties");
            }
            else if (item.Tag is ParametricPlotLine)
            {
                ParametricPlotLineProperties.PlotLine = (ParametricPlotLine)item.Tag;
                ParametricPlotLineProperties.CreateBindings();
                ParametricPlotLineProperties.Visibility = Visibility.Visible;
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Parametric Plot Line Properties");
            }
            else if (item.Tag is PolarPlot)
            {
                PolarPlotProperties.Plot = (PolarPlot)item.Tag;
                PolarPlotProperties.CreateBindings();
                PolarPlotProperties.Visibility = Visibility.Visible;
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Polar Plot Properties");
            }
            else if (item.Tag is PolarPlotLine)
            {
                PolarPlotLineProperties.PlotLine = (PolarPlotLine)item.Tag;
                PolarPlotLineProperties.CreateBindings();
                PolarPlotLineProperties.Visibility = Visibility.Visible;
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Polar Plot Line Properties");
            }

            // AddItem adds to the existing selection and never calls Clear. The Contains check
            // keeps duplicates out, so selecting A, then B, then A again leaves the list as [A, B]
            // with A as the last selected item.
            if (!mSelectedItems.Contains(item))
            {
                mSelectedItems.Add(item);
            }

            PlotPanel plotPanel = item as PlotPanel;
            if (plotPanel != null)
            {
                // The first argument is true here and false in Clear; TimePlotPanel.Clone passes
                // true for both arguments.
                plotPanel.SetBackground(true, false);
            }
            Rectangle lineSwatch = item as Rectangle;
            if (lineSwatch != null)
            {
                // The white outline marks a selected line swatch until Clear sets its Stroke back
                // to null.
                lineSwatch.Stroke = Brushes.White;
            }
        }
    }
}
