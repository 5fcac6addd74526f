/*
 * Routes left-button and mouse-move input on the view manager's plot page panel to a plot tool's
 * overridable mouse hooks. Begin subscribes to the panel's preview events, which tunnel, so
 * presses on any child plot reach the tool before the child itself; End removes the same handlers
 * and must be paired with Begin. Each handler calls the hook and stores the panel-relative pointer
 * position that CurrentMousePosition reports.
 */
using System;
using System.Windows;
using System.Windows.Input;

using SatmonPageEditor.Tools;

namespace SatmonPageEditor.Tools.Plot
{
  public abstract class PlotToolBase : ToolBase
  {
    #region Private Methods
    /// <summary>
    /// Stores the plot view manager that subclasses reach through mViewManager; Begin and End read
    /// its PlotPagePanel on each call.
    /// </summary>
    public PlotToolBase(String name, String description, String id, SatmonPageEditor.Views.Plot.ViewManager viewManager)
      : base(name, description, id)
    {
      this.mViewManager = viewManager;
    }

    public override void Begin()
    {
      System.Windows.Controls.Panel panel = this.mViewManager.PlotPagePanel;
      panel.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.mCanvas_PreviewMouseLeftButtonDown);
      panel.PreviewMouseMove += new MouseEventHandler(this.mCanvas_PreviewMouseMove);
      panel.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.mCanvas_PreviewMouseLeftButtonUp);
    }

    public override void End()
    {
      System.Windows.Controls.Panel panel = this.mViewManager.PlotPagePanel;
      // Removing a newly created delegate works because delegates compare equal when they wrap the
      // same method on the same instance.
      panel.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(this.mCanvas_PreviewMouseLeftButtonDown);
      panel.PreviewMouseMove -= new MouseEventHandler(this.mCanvas_PreviewMouseMove);
      panel.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(this.mCanvas_PreviewMouseLeftButtonUp);
    }

    private void mCanvas_PreviewMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
    {
      this.OnMouseLeftButtonDown(e);
      Point p = e.GetPosition(this.mViewManager.PlotPagePanel);
      this.mPreviousMousePosition = p;
    }

    private void mCanvas_PreviewMouseMove(Object sender, MouseEventArgs e)
    {
      // The position is read before the hook runs but stored after it, so the hook still sees the
      // previous event's position through CurrentMousePosition.
      Point p = e.GetPosition(this.mViewManager.PlotPagePanel);
      this.OnMouseMove(e);
      this.mPreviousMousePosition = p;
    }

    private void mCanvas_PreviewMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
    {
      Point p = e.GetPosition(this.mViewManager.PlotPagePanel);
      this.OnMouseLeftMouseButtonUp(e);
      this.mPreviousMousePosition = p;
    }

    #endregion

    #region Protected Properties

    public override Point CurrentMousePosition
    {
      get
      {
        return this.mPreviousMousePosition;
      }
    }

    #endregion

    #region Private Data Members

    /// <summary>
    /// Protected so subclasses such as the move tool can reach the page panel, selection manager
    /// and controller.
    /// </summary>
    protected SatmonPageEditor.Views.Plot.ViewManager mViewManager;

    private Point mPreviousMousePosition;
    #endregion
  }
}
