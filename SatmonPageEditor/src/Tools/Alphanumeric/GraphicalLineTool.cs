/*
 * Draws a free line on the drag canvas with the mouse and, if it is long enough, turns it into a
 * line model on the page. A press creates a preview Line shape with both ends at the pointer,
 * which is snapped if enabled. Mouse moves stretch its second end, and the release removes the
 * preview and passes it to CreateLineModel. That method stores the ends in grid-cell units, binds
 * model and shape together, selects the shape and runs an AddItemCommand through the controller.
 * mMousePressed and mLine carry the drag state between the three handlers.
 */
using SatmonPageEditor.Commands;
using SatmonPageEditor.Commands.Alphanumeric;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.UserControls;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views.Alphanumeric;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System;

namespace SatmonPageEditor.Tools.Alphanumeric
{
  /// <summary>
  /// Tool for creating graphical lines.
  /// </summary>
  public class GraphicalLineTool : AlphanumericToolBase
  {
    #region constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicalLineTool"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="description">The description.</param>
    /// <param name="id">The id.</param>
    /// <param name="viewManager">The view manager.</param>
    public GraphicalLineTool(string name, string description, string id,
        ViewManager viewManager)
        : base(name, description, id, viewManager)
    {
      // Applying to the selection is switched off on this widget before it becomes the tool's
      // widget; its colour and thickness are read for every new line.
      mLinePropertiesWidget.ApplyToSelection = false;
      mWidget = mLinePropertiesWidget;
    }

    #endregion constructors

    #region fields

    /// <summary>
    /// Preview shape of the line being drawn; it is null between drags, so OnMouseMove does nothing
    /// then.
    /// </summary>
    private System.Windows.Shapes.Line mLine;
    private MainWindow mMainWindow;
    /// <summary>
    /// True from a press until the matching release has been handled; both button handlers check
    /// it.
    /// </summary>
    private bool mMousePressed;
    /// <summary>
    /// Supplies colour and thickness for both the preview and the model, and is pointed at each
    /// newly created model.
    /// </summary>
    private GraphicalLineProperties mLinePropertiesWidget = new GraphicalLineProperties();

    #endregion fields

    #region properties

    /// <summary>
    /// Gets or sets a value indicating whether [snap to grid].
    /// </summary>
    /// <value><c>true</c> if [snap to grid]; otherwise, <c>false</c>.</value>
    public static bool SnapToGrid
    {
      get
      {
        // Backed by a static field, so the setting is shared by every GraphicalLineTool instance;
        // it starts as true.
        return sSnapToGrid;
      }
      set
      {
        sSnapToGrid = value;
      }
    }

    /// <summary>
    /// Gets the main window.
    /// </summary>
    /// <value>The main window.</value>
    public MainWindow MainWindow
    {
      get
      {
        // Looked up once from the running application and cached; the cast requires the
        // application's main window to be a MainWindow.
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
      // A press that arrives while one is still open finishes the current line as if it were the
      // release, and no new line is started.
      if (mMousePressed)
      {
        OnMouseLeftMouseButtonUp(e);
        return;
      }

      mMousePressed = true;

      Point p = e.GetPosition(mViewManager.DragCanvas);

      if (SnapToGrid)
      {
        // Snapping moves the point to the centre of its grid cell: with GridWidth 8, X 21 gives
        // Floor(2.625) = 2, then 2.5 * 8 = 20.
        p.X = (Math.Floor(p.X / mViewManager.CanvasManager.GridWidth) + 0.5) * mViewManager.CanvasManager.GridWidth;
        p.Y = (Math.Floor(p.Y / mViewManager.CanvasManager.GridHeight) + 0.5) * mViewManager.CanvasManager.GridHeight;
      }

      mLine = new System.Windows.Shapes.Line();
      // The shape sits at the canvas origin, so X1/Y1 and X2/Y2 are plain drag-canvas positions.
      Canvas.SetLeft(mLine, 0);
      Canvas.SetTop(mLine, 0);
      mLine.X1 = p.X;
      mLine.Y1 = p.Y;
      mLine.X2 = p.X;
      mLine.Y2 = p.Y;
      ColorConverter converter = new ColorConverter();
      // The widget's Color is a string, converted here to a Color for the preview brush.
      mLine.Stroke = new SolidColorBrush((System.Windows.Media.Color)converter.ConvertFrom(mLinePropertiesWidget.Color));
      mLine.StrokeThickness = mLinePropertiesWidget.Thickness;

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
        if (SnapToGrid)
        {
          // Same cell-centre snapping as on press, so both ends land on cell centres.
          p.X = (Math.Floor(p.X / mViewManager.CanvasManager.GridWidth) + 0.5) * mViewManager.CanvasManager.GridWidth;
          p.Y = (Math.Floor(p.Y / mViewManager.CanvasManager.GridHeight) + 0.5) * mViewManager.CanvasManager.GridHeight;
        }

        mLine.X2 = p.X;
        mLine.Y2 = p.Y;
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

      // The selection is cleared even if the line is then dropped; a created line becomes the
      // selected item in CreateLineModel.
      mViewManager.SelectionManager.Clear();

      Point p = e.GetPosition(mViewManager.DragCanvas);

      // The preview is removed in every case; when a model is made, this same shape object becomes
      // the page item.
      mViewManager.DragCanvas.Children.Remove(mLine);

      // The line is kept as drawn when either coordinate grows by more than one pixel, e.g.
      // (20,20) to (60,18).
      if (mLine.X2 - mLine.X1 > 1.0f || mLine.Y2 - mLine.Y1 > 1.0f)
      {
        CreateLineModel(mLine);
      }
      else if (mLine.X2 - mLine.X1 < -1.0f || mLine.Y2 - mLine.Y1 < -1.0f)
      {
        // Otherwise, if either coordinate shrinks by more than one pixel, the ends are swapped so
        // the line runs the other way: (60,20) to (20,20) becomes (20,20) to (60,20). A line with
        // both changes within one pixel is dropped.
        double swap;

        swap = mLine.X2;
        mLine.X2 = mLine.X1;
        mLine.X1 = swap;

        swap = mLine.Y2;
        mLine.Y2 = mLine.Y1;
        mLine.Y1 = swap;

        CreateLineModel(mLine);
      }
      // Cleared so later mouse moves no longer alter the finished shape.
      mLine = null;
    }

    /// <summary>
    /// Called when [cancel draw].
    /// </summary>
    protected override void OnCancelDraw(Point p)
    {
    }

    private void CreateLineModel(System.Windows.Shapes.Line line)
    {
      Canvas.SetLeft(line, line.X1);
      Canvas.SetTop(line, line.Y1);

      Models.Alphanumeric.Line lineModel = new Models.Alphanumeric.Line();

      // Map view point coords (x = [0, width], y = [0, height]) to selected canvas coordinates
      lineModel.X1 = line.X1 / mViewManager.CanvasManager.GridWidth;
      // Worked example: an X1 of 20 with GridWidth 8 is stored in the model as 2.5.
      lineModel.Y1 = line.Y1 / mViewManager.CanvasManager.GridHeight;
      lineModel.X2 = line.X2 / mViewManager.CanvasManager.GridWidth;
      lineModel.Y2 = line.Y2 / mViewManager.CanvasManager.GridHeight;

      lineModel.Thickness = mLinePropertiesWidget.Thickness;

      lineModel.Color = mLinePropertiesWidget.Color;

      // Points the widget at the new model and rebuilds its bindings, so later edits in the widget
      // act on this line.
      mLinePropertiesWidget.Line = lineModel;
      mLinePropertiesWidget.CreateBindings();

      line.Tag = lineModel;

      // One converter per axis, each built with that axis's grid size: width for the X properties,
      // height for the Y properties.
      ScaleConverter converterX = new ScaleConverter(mViewManager.CanvasManager.GridWidth);
      ScaleConverter converterY = new ScaleConverter(mViewManager.CanvasManager.GridHeight);

      DataBindingUtils.CreateBinding(lineModel, Models.Alphanumeric.Line.X1Property, line, System.Windows.Shapes.Line.X1Property, converterX);
      DataBindingUtils.CreateBinding(lineModel, Models.Alphanumeric.Line.Y1Property, line, System.Windows.Shapes.Line.Y1Property, converterY);
      DataBindingUtils.CreateBinding(lineModel, Models.Alphanumeric.Line.X2Property, line, System.Windows.Shapes.Line.X2Property, converterX);
      DataBindingUtils.CreateBinding(lineModel, Models.Alphanumeric.Line.Y2Property, line, System.Windows.Shapes.Line.Y2Property, converterY);
      DataBindingUtils.CreateBinding(lineModel, Models.Alphanumeric.Line.ThicknessProperty, line, Shape.StrokeThicknessProperty);
      // The model holds its colour as a string while Stroke is a Brush, so this binding goes
      // through a string-to-brush converter.
      DataBindingUtils.CreateBinding(lineModel, Models.Alphanumeric.Line.ColorProperty, line, Shape.StrokeProperty,
          ConverterFactory.GetStringToBrushConverter());

      mViewManager.SelectionManager.AddItem(line);

      Models.PageBase page = MainWindow.Page;
      // The item is added with offsets 0, 0; the shape's own ends and canvas position carry its
      // location.
      mViewManager.Controller.Command = new AddItemCommand(mViewManager.CanvasManager, (Models.Alphanumeric.Page)page, line, 0, 0);
      mViewManager.Controller.ExecuteCommand();
    }

    private static bool sSnapToGrid = true;
  }
}
