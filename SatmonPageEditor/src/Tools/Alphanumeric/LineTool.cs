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
  /// Tool for creating lines.
  /// </summary>
  public class LineTool : AlphanumericToolBase
  {
    #region constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LineTool"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="description">The description.</param>
    /// <param name="id">The id.</param>
    /// <param name="viewManager">The view manager.</param>
    public LineTool(string name, string description, string id,
        ViewManager viewManager)
        : base(name, description, id, viewManager)
    {
      mWidget = mLinePropertiesWidget;
    }

    #endregion constructors

    #region fields

    private Point mStartPoint;
    private System.Windows.Shapes.Line mLine;
    private MainWindow mMainWindow;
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
      if (mMousePressed)
      {
        OnMouseLeftMouseButtonUp(e);
        return;
      }

      mMousePressed = true;

      Point p = e.GetPosition(mViewManager.DragCanvas);
      // The start point is kept in pixels, and the preview line is drawn relative to it.
      mStartPoint = p;

      mLine = new System.Windows.Shapes.Line();
      Canvas.SetLeft(mLine, p.X);
      Canvas.SetTop(mLine, p.Y);
      mLine.X1 = 0;
      mLine.Y1 = 0;
      mLine.X2 = 0;
      mLine.Y2 = 0;
      mLine.Stroke = System.Windows.Media.Brushes.Orange;
      mLine.StrokeThickness = 2;

      mViewManager.DragCanvas.Children.Add(mLine);
    }

    /// <summary>
    /// Handles the <see cref="E:MouseMove"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
    protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
    {
      Point p = e.GetPosition(mViewManager.DragCanvas);

      if (mLine != null)
      {
        // The preview endpoint is an offset from the press point, because the shape's canvas
        // position is that point.
        mLine.X2 = p.X - mStartPoint.X;
        mLine.Y2 = p.Y - mStartPoint.Y;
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

      mViewManager.SelectionManager.Clear();

      // The grid cells are decided only at release; mouse moves affect nothing but the orange
      // preview.
      Point p = e.GetPosition(mViewManager.DragCanvas);

      mViewManager.DragCanvas.Children.Remove(mLine);
      mLine = null;

      int x1 = mViewManager.CanvasManager.GetColumn(mStartPoint.X);
      int y1 = mViewManager.CanvasManager.GetRow(mStartPoint.Y);

      int x2 = mViewManager.CanvasManager.GetColumn(p.X);
      int y2 = mViewManager.CanvasManager.GetRow(p.Y);

      CreateLine(x1, y1, x2, y2);
    }

    /// <summary>
    /// Called when [cancel draw].
    /// </summary>
    protected override void OnCancelDraw(Point p)
    {
    }

    /// <summary>
    /// This is Bresenham's line algorithm with fractional error, placing one character per column
    /// along the major axis. When the axes are swapped for a steep line, the cell coordinates are
    /// swapped back when positions are computed.
    /// </summary>
    private void CreateLine(int x1, int y1, int x2, int y2)
    {
      List<ICommand> commands = new List<ICommand>();
      Models.PageBase page = MainWindow.Page;

      bool steep = Math.Abs(y2 - y1) > Math.Abs(x2 - x1);
      if (steep)
      {
        Algorithms.Swap<int>(ref x1, ref y1);
        Algorithms.Swap<int>(ref x2, ref y2);
      }

      // The loop runs from the smaller x upward, so a drag toward the left gives the same cells as
      // the reverse drag.
      if (x1 > x2)
      {
        Algorithms.Swap<int>(ref x1, ref x2);
        Algorithms.Swap<int>(ref y1, ref y2);
      }

      int dx = x2 - x1;
      int dy = Math.Abs(y2 - y1);

      double error = 0;
      double derr = 0;

      // When dx is 0 the sign product is 0, so derr is 0 and the loop below runs once, which
      // means a single-cell drag adds one character.
      if (dx == 0)
      {
        derr = Math.Sign(dx) * Math.Sign(dy)  *  float.MaxValue;
      }
      else
      {
        derr = (double)dy / (double)dx;
      }

      int ystep;
      int y = y1;
      if (y1 < y2)
      {
        ystep = 1;
      }
      else
      {
        ystep = -1;
      }

      // The loop includes x2, so the end cell is drawn. For example, columns 2 to 5 give
      // characters at columns 2, 3, 4 and 5.
      for (int x = x1; x <= x2; x++)
      {
        if (steep)
        {
          // Substring throws if Character is empty.
          FixedAlpha alpha = new FixedAlpha(mLinePropertiesWidget.Character.Substring(0, 1));
          alpha.ForeColor = mLinePropertiesWidget.ForeColor;
          alpha.BackColor = mLinePropertiesWidget.BackColor;

          ContentControl cc = mViewManager.Controller.CreateView(alpha,
              new FontFamily(page.FontName), page.FontSize);

          // For steep lines, y is the column and x is the row, which reverses the axis swap made
          // earlier.
          commands.Add(new AddItemCommand(mViewManager.CanvasManager, (Models.Alphanumeric.Page)page, cc,
              y * mViewManager.CanvasManager.GridWidth, x * mViewManager.CanvasManager.GridHeight));

          mViewManager.SelectionManager.AddItem(cc);
        }
        else
        {
          FixedAlpha alpha = new FixedAlpha(mLinePropertiesWidget.Character.Substring(0, 1));
          alpha.ForeColor = mLinePropertiesWidget.ForeColor;
          alpha.BackColor = mLinePropertiesWidget.BackColor;

          ContentControl cc = mViewManager.Controller.CreateView(alpha,
              new FontFamily(page.FontName), page.FontSize);

          commands.Add(new AddItemCommand(mViewManager.CanvasManager, (Models.Alphanumeric.Page)page, cc,
              x * mViewManager.CanvasManager.GridWidth, y * mViewManager.CanvasManager.GridHeight));

          mViewManager.SelectionManager.AddItem(cc);
        }

        // For example, with dy/dx = 0.4 the error runs 0.4, then 0.8 (so y steps and error becomes
        // -0.2), then 0.2, and so on.
        error += derr;

        if (error >= 0.5)
        {
          y = (y + ystep);
          error = error - 1.0;
        }
      }

      // The MacroCommand lets one undo remove every character of the line. An empty list is still
      // executed.
      mViewManager.Controller.Command = new MacroCommand(commands);
      mViewManager.Controller.ExecuteCommand();
    }
  }
}
