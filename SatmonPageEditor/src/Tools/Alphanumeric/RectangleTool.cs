/*
 * Draws a rectangle outline built from single text characters on the page grid. A press starts an
 * orange preview rectangle at the pointer, and moves resize it from the stored start point. The
 * release removes the preview, works out the corner positions and the cell span, and calls
 * CreateRectangle. That method makes one FixedAlpha character view per border cell, selects each
 * one, and gathers their add commands into one MacroCommand that the controller runs once.
 * mMousePressed, mStartPoint and mRectangle carry the drag between the handlers.
 */
using SatmonPageEditor.Commands;
using SatmonPageEditor.Commands.Alphanumeric;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.UserControls;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views.Alphanumeric;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SatmonPageEditor.Tools.Alphanumeric
{
  /// <summary>
  /// Tool for creating rectangles.
  /// </summary>
  public class RectangleTool : AlphanumericToolBase
  {
    #region constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RectangleTool"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="description">The description.</param>
    /// <param name="id">The id.</param>
    /// <param name="viewManager">The view manager.</param>
    public RectangleTool(string name, string description, string id,
        ViewManager viewManager)
        : base(name, description, id, viewManager)
    {
      // The widget supplies the character and the fore and back colours for every border cell.
      mWidget = mLinePropertiesWidget;
    }

    #endregion constructors

    #region fields

    /// <summary>
    /// Pointer position at the press, in drag-canvas coordinates; both the preview and the final
    /// span are measured from it.
    /// </summary>
    private Point mStartPoint;
    private System.Windows.Shapes.Rectangle mRectangle;
    private MainWindow mMainWindow;
    /// <summary>
    /// True from a press until its release has been handled; both button handlers check it.
    /// </summary>
    private bool mMousePressed;
    private LineProperties mLinePropertiesWidget = new LineProperties();

    #endregion fields

    #region properties

    /// <summary>
    /// Gets the main window.
    /// </summary>
    /// <value>The main window.</value>
    public MainWindow MainWindow
    {
      get
      {
        if (mMainWindow == null)
        {
          // Looked up once from the running application and cached; the cast requires the main
          // window to be a MainWindow.
          mMainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
        }
        return mMainWindow;
      }
    }

    #endregion properties

    /// <summary>
    /// Begins this instance.
    /// </summary>
    public override void Begin()
    {
      base.Begin();
    }

    /// <summary>
    /// Ends this instance.
    /// </summary>
    public override void End()
    {
      base.End();
    }

    /// <summary>
    /// Handles the <see cref="E:MouseLeftButtonDown"/> event.
    /// </summary>
    /// <param name="e">
    /// The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance
    /// containing the event data.
    /// </param>
    protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
    {
      // A press while one is still open acts as the release that finishes the current rectangle,
      // and no new one is started.
      if (mMousePressed)
      {
        OnMouseLeftMouseButtonUp(e);
        return;
      }

      mMousePressed = true;

      Point p = e.GetPosition(mViewManager.DragCanvas);
      mStartPoint = p;

      mRectangle = new System.Windows.Shapes.Rectangle();
      Canvas.SetLeft(mRectangle, p.X);
      Canvas.SetTop(mRectangle, p.Y);
      mRectangle.Width = 0;
      mRectangle.Height = 0;
      mRectangle.Stroke = System.Windows.Media.Brushes.Orange;
      mRectangle.StrokeThickness = 2;

      mViewManager.DragCanvas.Children.Add(mRectangle);
    }

    /// <summary>
    /// Handles the <see cref="E:MouseMove"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
    protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
    {
      if (mRectangle != null)
      {
        Point p = e.GetPosition(mViewManager.DragCanvas);

        double mx = mStartPoint.X;
        double my = mStartPoint.Y;
        double mxe = p.X;
        double mye = p.Y;

        // Sorting each pair puts the smaller value first, so dragging up or left still gives a
        // positive size: start (100,50) and pointer (40,80) give left 40, top 50, width 60, height
        // 30.
        Algorithms.Sort<double>(ref mx, ref mxe);
        Algorithms.Sort<double>(ref my, ref mye);

        Canvas.SetLeft(mRectangle, mx);
        Canvas.SetTop(mRectangle, my);

        mRectangle.Width = mxe - mx;
        mRectangle.Height = mye - my;
      }
    }

    /// <summary>
    /// Handles the <see cref="E:MouseLeftMouseButtonUp"/> event.
    /// </summary>
    /// <param name="e">
    /// The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.
    /// </param>
    protected override void OnMouseLeftMouseButtonUp(System.Windows.Input.MouseButtonEventArgs e)
    {
      if (!mMousePressed)
      {
        return;
      }

      mMousePressed = false;

      // Cleared first so that only the newly created characters end up selected.
      mViewManager.SelectionManager.Clear();

      Point p = e.GetPosition(mViewManager.DragCanvas);

      mViewManager.DragCanvas.Children.Remove(mRectangle);
      mRectangle = null;

      // Corners go through the canvas manager's GetX/GetY and are then sorted, so x1, y1 is the
      // top-left corner.
      double x1 = mViewManager.CanvasManager.GetX(mStartPoint.X);
      double y1 = mViewManager.CanvasManager.GetY(mStartPoint.Y);

      double x2 = mViewManager.CanvasManager.GetX(p.X);
      double y2 = mViewManager.CanvasManager.GetY(p.Y);

      Algorithms.Sort<double>(ref x1, ref x2);
      Algorithms.Sort<double>(ref y1, ref y2);

      // Width counts columns inclusively, but height is the plain row difference: columns 2 to 5
      // give width 4, rows 3 to 6 give height 3.
      int width = (Math.Abs(mViewManager.CanvasManager.GetColumn(p.X) - mViewManager.CanvasManager.GetColumn(mStartPoint.X))) + 1;
      int height = Math.Abs(mViewManager.CanvasManager.GetRow(p.Y) - mViewManager.CanvasManager.GetRow(mStartPoint.Y));

      // Width is at least 1, so only height can fail this test: a drag that stays within one row
      // creates nothing.
      if (width > 0 && height > 0)
      {
        CreateRectangle(x1, y1, x2, y2, width, height);
      }
    }

    /// <summary>
    /// Called when [cancel draw].
    /// </summary>
    protected override void OnCancelDraw(Point p)
    {
    }

    private void CreateRectangle(double x1, double y1, double x2, double y2, int width, int height)
    {
      List<ICommand> commands = new List<ICommand>();
      Models.PageBase page = MainWindow.Page;

      // Top and bottom rows each get width cells, stepping right from x1 by GridWidth and placed
      // at y1 and y2.
      for (int c = 0; c < width; c++)
      {
        CreateSingleCharacterField(x1 + (mViewManager.CanvasManager.GridWidth * c), y1, commands);
        CreateSingleCharacterField(x1 + (mViewManager.CanvasManager.GridWidth * c), y2, commands);
      }

      // Sides start at r = 1, skipping the top row already drawn; width 4 and height 3 give 8 row
      // cells plus 4 side cells, 12 in all.
      for (int r = 1; r < height; r++)
      {
        CreateSingleCharacterField(x1, y1 + mViewManager.CanvasManager.GridHeight * r, commands);
        CreateSingleCharacterField(x2, y1 + mViewManager.CanvasManager.GridHeight * r, commands);
      }

      mViewManager.Controller.Command = new MacroCommand(commands);
      mViewManager.Controller.ExecuteCommand();
    }

    private void CreateSingleCharacterField(double x, double y, List<ICommand> commands)
    {
      // Only the first character of Character is used, so it must not be empty.
      FixedAlpha alpha = new FixedAlpha(mLinePropertiesWidget.Character.Substring(0, 1));
      alpha.ForeColor = mLinePropertiesWidget.ForeColor;
      alpha.BackColor = mLinePropertiesWidget.BackColor;

      ContentControl cc = mViewManager.Controller.CreateView(alpha,
          new FontFamily(MainWindow.Page.FontName),
          MainWindow.Page.FontSize);
      commands.Add(new AddItemCommand(mViewManager.CanvasManager,
          (Models.Alphanumeric.Page)MainWindow.Page, cc, x, y));

      // Each cell view is added to the selection as it is made, before the macro command runs.
      mViewManager.SelectionManager.AddItem(cc);
    }
  }
}
