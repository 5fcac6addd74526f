/*
 * Rebuilds the plot page view from its model and keeps the user's selection across the rebuild.
 * CreateView makes one panel per time, parametric or polar plot, each holding a 4 pixel high
 * rectangle in the line's color for every plot line of the matching kind, with every panel and
 * rectangle tagged with its model. The panels are handed to PlotPagePanel.Update, and the models
 * that were selected before are found again through those tags and reselected. Execute, redo and
 * undo each run the base history step and then rebuild from the stored page.
 */
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views.Plot;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SatmonPageEditor.Controllers
{
    public class PlotController : ControllerBase
    {
        /// <summary>
        /// The last page given to CreateView. The command overrides rebuild from it, so CreateView
        /// must have run before any of them.
        /// </summary>
        Page mPlotPage;

        private static PlotController mPlotController;

        public static PlotController Instance
        {
            get
            {
                if (mPlotController == null)
                {
                    mPlotController = new PlotController();
                }
                return mPlotController;
            }
        }

        private PlotController()
        {
        }

        private PlotPagePanel PlotPagePanel
        {
            get
            {
                return ViewManager.Instance.PlotPagePanel;
            }
        }

        private SelectionManager SelectionManager
        {
            get
            {
                return ViewManager.Instance.SelectionManager;
            }
        }

        public override void CreateView(Models.PageBase pageBase)
        {
            mPlotPage = (Page)pageBase;

            // Selected models are collected before the rebuild because the old elements are
            // replaced and the selection is cleared below; elements whose Tag is not a ModelBase
            // are dropped.
            List<Models.ModelBase> selectionList = new List<Models.ModelBase>();
            foreach (FrameworkElement fe in SelectionManager.SelectedItems)
            {
                if (fe.Tag is Models.ModelBase modelBase)
                {
                    selectionList.Add(modelBase);
                }
            }

            List<PlotPanel> panelList = new List<PlotPanel>();

            foreach (Models.ModelBase obj in mPlotPage.Children)
            {
                // The as casts also match subclasses, unlike the exact type checks in
                // ANDController. Children that are none of the three plot types get no panel.
                TimePlot timePlot = obj as TimePlot;
                if (timePlot != null)
                {
                    List<FrameworkElement> children = new List<FrameworkElement>();

                    // Create a group of lines
                    foreach (Models.ModelBase lineModel in timePlot.Children)
                    {
                        // Line models of another kind are skipped. Each rectangle keeps its model
                        // in Tag so the selection can be restored to it.
                        TimePlotLine timePlotLine = lineModel as TimePlotLine;
                        if (timePlotLine != null)
                        {
                            Rectangle rectLine = new Rectangle();
                            rectLine.Height = 4;
                            rectLine.Tag = timePlotLine;
                            rectLine.Fill = new SolidColorBrush(ColorUtils.ConvertColor(ColorUtils.ParseColor(timePlotLine.LineColor)));
                            children.Add(rectLine);
                        }
                    }

                    TimePlotPanel panel = new TimePlotPanel(children);
                    panel.Tag = timePlot;
                    panelList.Add(panel);
                }

                ParametricPlot parametricPlot = obj as ParametricPlot;
                if (parametricPlot != null)
                {
                    List<FrameworkElement> children = new List<FrameworkElement>();

                    // Create a group of lines
                    foreach (Models.ModelBase lineModel in parametricPlot.Children)
                    {
                        ParametricPlotLine parametricPlotLine = lineModel as ParametricPlotLine;
                        if (parametricPlotLine != null)
                        {
                            Rectangle rectLine = new Rectangle();
                            rectLine.Height = 4;
                            rectLine.Tag = parametricPlotLine;
                            rectLine.Fill = new SolidColorBrush(ColorUtils.ConvertColor(ColorUtils.ParseColor(parametricPlotLine.LineColor)));
                            children.Add(rectLine);
                        }
                    }

                    ParametricPlotPanel panel = new ParametricPlotPanel(children);
                    panel.Tag = parametricPlot;
                    panelList.Add(panel);
                }

                PolarPlot polarPlot = obj as PolarPlot;
                if (polarPlot != null)
                {
                    List<FrameworkElement> children = new List<FrameworkElement>();

                    // Create a group of lines
                    foreach (Models.ModelBase lineModel in polarPlot.Children)
                    {
                        PolarPlotLine polarPlotLine = lineModel as PolarPlotLine;
                        if (polarPlotLine != null)
                        {
                            Rectangle rectLine = new Rectangle();
                            rectLine.Height = 4;
                            rectLine.Tag = polarPlotLine;
                            rectLine.Fill = new SolidColorBrush(ColorUtils.ConvertColor(ColorUtils.ParseColor(polarPlotLine.LineColor)));
                            children.Add(rectLine);
                        }
                    }

                    PolarPlotPanel panel = new PolarPlotPanel(children);
                    panel.Tag = polarPlot;
                    panelList.Add(panel);
                }
            }

            PlotPagePanel.PlotPage = mPlotPage;
            PlotPagePanel.Update(panelList);

            // The old selection refers to the previous elements; it is emptied here and then
            // rebuilt from the saved models.
            SelectionManager.Clear();

            // Each saved model is looked up in every panel and in each panel's child elements,
            // matched with ==. For example, a selected line of the second time plot reselects that
            // plot's rectangle for it. A model no longer on the page matches nothing and stays
            // unselected.
            foreach (Models.ModelBase selectedModel in selectionList)
            {
                foreach (FrameworkElement fe in PlotPagePanel.Children)
                {
                    PlotPanel plotPanel = fe as PlotPanel;
                    if (plotPanel != null)
                    {
                        Models.ModelBase modelBase = plotPanel.Tag as Models.ModelBase;
                        if (selectedModel == modelBase)
                        {
                            SelectionManager.AddItem(plotPanel);
                        }
                        foreach (FrameworkElement f in plotPanel.Children)
                        {
                            Models.ModelBase lineModel = f.Tag as Models.ModelBase;
                            if (selectedModel == lineModel)
                            {
                                SelectionManager.AddItem(f);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The rebuild runs even when the base call found no command to run.
        /// </summary>
        public override void ExecuteCommand()
        {
            base.ExecuteCommand();
            this.CreateView(this.mPlotPage);
        }

        public override void RedoCommand()
        {
            base.RedoCommand();
            this.CreateView(this.mPlotPage);
        }

        public override void UndoCommand()
        {
            base.UndoCommand();
            this.CreateView(this.mPlotPage);
        }
    }
}
