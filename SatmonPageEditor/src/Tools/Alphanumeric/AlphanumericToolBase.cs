/*
 * Forwards left-button and mouse-move input on the view manager's drag canvas to a tool's
 * overridable mouse hooks. Begin subscribes to the canvas's preview events and End removes the
 * same handlers, so the two must be paired; calling Begin twice would deliver every event twice.
 * Each handler calls the hook and stores the pointer position relative to the canvas, and
 * CurrentMousePosition reports that stored value.
 */
using SatmonPageEditor.Views.Alphanumeric;
using System;
using System.Windows;
using System.Windows.Input;

namespace SatmonPageEditor.Tools.Alphanumeric
{
  public abstract class AlphanumericToolBase : ToolBase
  {
    #region Private Methods
    /// <summary>
    /// The view manager is kept for the tool's lifetime; Begin and End read its DragCanvas on each
    /// call, so it must be set before either runs.
    /// </summary>
    public AlphanumericToolBase(String name, String description, String id, SatmonPageEditor.Views.Alphanumeric.ViewManager viewManager)
      : base(name, description, id)
    {
      this.mViewManager = viewManager;
    }

    public override void Begin()
    {
      DragCanvas dragCanvas = this.mViewManager.DragCanvas;
      dragCanvas.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.mCanvas_PreviewMouseLeftButtonDown);
      dragCanvas.PreviewMouseMove += new MouseEventHandler(this.mCanvas_PreviewMouseMove);
      dragCanvas.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.mCanvas_PreviewMouseLeftButtonUp);
    }

    public override void End()
    {
      DragCanvas dragCanvas = this.mViewManager.DragCanvas;
      // Removing a newly created delegate works because delegates compare equal when they wrap the
      // same method on the same instance.
      dragCanvas.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(this.mCanvas_PreviewMouseLeftButtonDown);
      dragCanvas.PreviewMouseMove -= new MouseEventHandler(this.mCanvas_PreviewMouseMove);
      dragCanvas.PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(this.mCanvas_PreviewMouseLeftButtonUp);
    }

    private void mCanvas_PreviewMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
    {
      // The hook runs before the position is stored, so while it runs CurrentMousePosition still
      // returns the position from the previous event.
      this.OnMouseLeftButtonDown(e);
      Point p = e.GetPosition(this.mViewManager.DragCanvas);
      this.mPreviousMousePosition = p;
    }

    private void mCanvas_PreviewMouseMove(Object sender, MouseEventArgs e)
    {
      Point p = e.GetPosition(this.mViewManager.DragCanvas);
      this.OnMouseMove(e);
      this.mPreviousMousePosition = p;
    }

    private void mCanvas_PreviewMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
    {
      Point p = e.GetPosition(this.mViewManager.DragCanvas);
      this.OnMouseLeftMouseButtonUp(e);
      this.mPreviousMousePosition = p;
    }

    #endregion

    #region Protected Properties

    /// <summary>
    /// Returns the canvas-relative position saved by the last handled press, move or release, not a
    /// live reading.
    /// </summary>
    public override Point CurrentMousePosition
    {
      get
      {
        return this.mPreviousMousePosition;
      }
    }

    #endregion

    #region Private Data Members

    protected SatmonPageEditor.Views.Alphanumeric.ViewManager mViewManager;

    private Point mPreviousMousePosition;
    #endregion
  }
}
