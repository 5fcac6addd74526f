/*
 * Lets the user drag a whole plot or a single plot line on the plot page to reorder it. A press
 * selects the panel child under the pointer and captures the mouse; moves shift the dragged
 * element with a translate transform, and for a plot a clone is added so the copy follows the
 * pointer; release clears the transform, hit-tests the drop point and runs a delete-plus-insert
 * MacroCommand through the controller. The three handlers share the drag fields, so they depend on
 * arriving press, move, release, and release resets them. GetPlotLinePosition maps a drop point to
 * a TOP, BOTTOM or BETWEEN slot.
 */
using SatmonPageEditor.Commands;
using SatmonPageEditor.Commands.Plot;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Views.Plot;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using ICommand = SatmonPageEditor.Commands.ICommand;


namespace SatmonPageEditor.Tools.Plot
{
  public class MoveSelectTool : PlotToolBase
  {
    /// <summary>
    /// Stacks the six property views taken from the view manager into one panel, each set to
    /// Collapsed, and stores that panel as this tool's widget; none of them shows until its
    /// Visibility is changed elsewhere.
    /// </summary>
    public MoveSelectTool(string name, string description, string id, SatmonPageEditor.Views.Plot.ViewManager viewManager)
      : base(name, description, id, viewManager)
    {
      StackPanel panel = new StackPanel();

      // TimePlotからマージ
      mViewManager.TimePlotProperties.Visibility = Visibility.Collapsed;
      panel.Children.Add(mViewManager.TimePlotProperties);

      // TimePlotLineからマージ
      mViewManager.TimePlotLineProperties.Visibility = Visibility.Collapsed;
      panel.Children.Add(mViewManager.TimePlotLineProperties);

      // ParametricPlotからマージ
      mViewManager.ParametricPlotProperties.Visibility = Visibility.Collapsed;
      panel.Children.Add(mViewManager.ParametricPlotProperties);

      // ParametricPlotLineからマージ
      mViewManager.ParametricPlotLineProperties.Visibility = Visibility.Collapsed;
      panel.Children.Add(mViewManager.ParametricPlotLineProperties);

      // PolarPlotからマージ
      mViewManager.PolarPlotProperties.Visibility = Visibility.Collapsed;
      panel.Children.Add(mViewManager.PolarPlotProperties);

      // PolarPlotLineからマージ
      mViewManager.PolarPlotLineProperties.Visibility = Visibility.Collapsed;
      panel.Children.Add(mViewManager.PolarPlotLineProperties);

      mWidget = panel;
    }


    #region Private Data Members

    /// <summary>
    /// Z-index the dragged panel had before being raised to Int32.MaxValue; release writes it back.
    /// </summary>
    private int mOrigZIndex = Int32.MinValue;

    /// <summary>
    /// The panel child under the press; once a plot drag passes its threshold this points to the
    /// clone instead of the original panel.
    /// </summary>
    private FrameworkElement mElementBeingDragged;

    // Dragの開始位置同士の差分とMove時のTransform値の比較に使用している。
    private Point mOrigMousePositon;

    /// <summary>
    /// True while a clone of the dragged plot panel sits in the page panel's children; release
    /// removes the clone and clears the flag.
    /// </summary>
    private Boolean mElementBeingDraggedCopied;

    /// <summary>
    /// Set once a plot drag passes the 3-unit threshold, so later moves skip the check; cleared on
    /// press and on release.
    /// </summary>
    private Boolean mElementBeingDraggedMoved;

    /// <summary>
    /// Set only when the press lands on a tagged element and the mouse is captured; moves do
    /// nothing until it is true.
    /// </summary>
    private Boolean mIsDragInProgress;

    /// <summary>
    /// Which kind of element the press picked; release branches on it and sets it back to NONE.
    /// </summary>
    private SelectedPlotElement mSelectedPlotElement;

    /// <summary>
    /// A drop slot for a plot line: TOP and BOTTOM carry PrevIndex 0, BETWEEN carries the model
    /// index of the line just above.
    /// </summary>
    private class PlotLinePosition
    {
      public enum Position
      {
        NONE,
        TOP,
        BOTTOM,
        BETWEEN,
      }

      public readonly Position Pos;
      public readonly Int32 PrevIndex;

      public PlotLinePosition(Position pos, Int32 prevIndex)
      {
        Pos = pos;
        PrevIndex = prevIndex;
      }

      /// <summary>
      /// Equal when both are the same reference, or both are non-null with matching Pos and
      /// PrevIndex; a null on only one side is unequal. Casting to object keeps these reference
      /// checks from calling this operator again.
      /// </summary>
      public static Boolean operator ==(PlotLinePosition lhs, PlotLinePosition rhs)
      {
        if ((object)lhs == (object)rhs)
          return true;

        if ((object)lhs == null) return false;
        if ((object)rhs == null) return false;

        return ((lhs.Pos == rhs.Pos) && (lhs.PrevIndex == rhs.PrevIndex));
      }

      public static Boolean operator !=(PlotLinePosition lhs, PlotLinePosition rhs)
      {
        return !(lhs == rhs);
      }

      public override Boolean Equals(Object obj)
      {
        if(!(obj is PlotLinePosition))
        {
          return false;
        }

        return (this == (PlotLinePosition)obj);
      }
    }

    /// <summary>
    /// Slot the dragged line held at press time, in the same form GetPlotLinePosition returns, so
    /// release can tell whether it moved. For a line at index 2 of four this is BETWEEN with
    /// PrevIndex 1, the index of the line above it.
    /// </summary>
    private PlotLinePosition mOrigPlotLinePosition;

    #endregion

    #region Private Properties

    private PlotPagePanel PlotPagePanel
    {
      get { return mViewManager.PlotPagePanel; }
    }

    private SelectionManager SelectionManager
    {
      get { return mViewManager.SelectionManager; }
    }

    private PlotController Controller
    {
      get { return mViewManager.Controller; }
    }

    #endregion

    #region Protected Methods

    enum SelectedPlotElement
    {
      NONE,
      PLOT,
      PLOTLINE,
    }

    /// <summary>
    /// Starts a drag: finds the direct page-panel child under the press, selects it alone and
    /// captures the mouse on the page panel so moves and the release keep arriving there. Children
    /// with a null Tag are not selected or captured.
    /// </summary>
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      PlotPagePanel.Focus();
      this.mElementBeingDraggedMoved = false;

      // Find the drag object
      this.mElementBeingDragged = this.PlotPagePanel.FindPanelChild(e.Source as DependencyObject) as FrameworkElement;
      if (this.mElementBeingDragged != null)
      {
        // Skip Background object.
        if (this.mElementBeingDragged.Tag != null)
        {
          SelectionManager.Clear();
          SelectionManager.AddItem(this.mElementBeingDragged);

          // Set flags to prepare for the drag
          this.mIsDragInProgress = false;

          // Prepare for the drag - grab the mouse, etc.
          this.PlotPagePanel.CaptureMouse();
          this.mIsDragInProgress = true;
        }
      }

      // A plot panel is dragged whole; its z-index is saved here, and the first move past the
      // threshold records it again from the clone.
      if (this.mElementBeingDragged is PlotPanel)
      {
        this.mSelectedPlotElement = SelectedPlotElement.PLOT;
        this.mOrigZIndex = System.Windows.Controls.Panel.GetZIndex(this.mElementBeingDragged);
      }
      else if (this.mElementBeingDragged is System.Windows.Shapes.Rectangle)
      {
        System.Windows.Shapes.Rectangle rect = (System.Windows.Shapes.Rectangle)this.mElementBeingDragged;

        // A rectangle whose Tag is a plot line is that line's handle inside its plot panel.
        PlotLineBase plotLine = rect.Tag as PlotLineBase;
        if (plotLine != null)
        {
          PlotBase plot = plotLine.Parent as PlotBase;
          if (plotLine != null && plot != null)
          {
            // Records the line's slot among its plot's children: index 0 is TOP, the last index is
            // BOTTOM, any other index k is BETWEEN with k - 1. A line that is the only child
            // counts as TOP.
            if (plot.IndexOfChild(plotLine) == 0)
            {
              this.mOrigPlotLinePosition = new PlotLinePosition(PlotLinePosition.Position.TOP, 0);
            }
            else if (plot.IndexOfChild(plotLine) == plot.Children.Count - 1)
            {
              this.mOrigPlotLinePosition = new PlotLinePosition(PlotLinePosition.Position.BOTTOM, 0);
            }
            else
            {
              Int32 prevIndex = plot.IndexOfChild(plotLine);
              this.mOrigPlotLinePosition = new PlotLinePosition(PlotLinePosition.Position.BETWEEN, prevIndex - 1);
            }
          }

          this.mSelectedPlotElement = SelectedPlotElement.PLOTLINE;

          // PlotPanelを最前面に移動
          PlotPanel plotPanel = rect.Parent as PlotPanel;
          if (plotPanel != null)
          {
            this.mOrigZIndex = System.Windows.Controls.Panel.GetZIndex(plotPanel);
            // Raises the owning plot panel above its siblings so the line rectangle stays visible
            // while it is dragged over other plots.
            System.Windows.Controls.Panel.SetZIndex(plotPanel, Int32.MaxValue);
          }
        }
      }

      // Drag offsets are measured from this panel-relative point, both for the move preview and
      // for the drop logic.
      this.mOrigMousePositon = e.GetPosition(this.PlotPagePanel);
      // Marking the preview event handled keeps the page's child elements from acting on the press
      // as well.
      e.Handled = true;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (!this.mIsDragInProgress)
        return;

      if (this.mElementBeingDragged == null)
        return;

      // Total distance from the press point; it drives both the threshold check and the translate
      // transform.
      Vector offset = e.GetPosition(this.PlotPagePanel) - mOrigMousePositon;

      if (this.mSelectedPlotElement == SelectedPlotElement.PLOT)
      {
        if (!this.mElementBeingDraggedMoved)
        {
          // A plot drag starts only after the pointer has moved at least 3 units on both axes: an
          // offset of (10, 1) still returns here, while (4, 5) does not.
          if (Math.Abs(offset.X) < 3 || Math.Abs(offset.Y) < 3)
            return;
        }

        this.mElementBeingDraggedMoved = true;

        // The first qualifying move clones the plot panel into the same grid row and column at the
        // top z-index; from then on the clone follows the pointer and the original stays in place.
        if (!this.mElementBeingDraggedCopied)
        {
          FrameworkElement target = this.mElementBeingDragged;

          PlotPanel plotPanel = target as PlotPanel;
          if (plotPanel != null)
          {
            this.mElementBeingDragged = (FrameworkElement)plotPanel.Clone();
            Grid.SetColumn(this.mElementBeingDragged, Grid.GetColumn(target));
            Grid.SetRow(this.mElementBeingDragged, Grid.GetRow(target));
            this.mOrigZIndex = System.Windows.Controls.Panel.GetZIndex(this.mElementBeingDragged);
            System.Windows.Controls.Panel.SetZIndex(this.mElementBeingDragged, Int32.MaxValue);

            this.PlotPagePanel.Children.Add(this.mElementBeingDragged);
          }

          this.mElementBeingDraggedCopied = true;
        }
      }

      // Line rectangles and any other dragged element follow the pointer from the first move, with
      // no threshold.
      this.mElementBeingDragged.RenderTransform = new System.Windows.Media.TranslateTransform(offset.X, offset.Y);
    }

    protected override void OnMouseLeftMouseButtonUp(MouseButtonEventArgs e)
    {
      // A release without a preceding press on a panel child does nothing, and the capture is left
      // as it is.
      if (this.mElementBeingDragged == null)
        return;

      // Release the mouse capture and stop tracking it.
      this.PlotPagePanel.ReleaseMouseCapture();
      mIsDragInProgress = false;

      // Retrieve the position of the mouse button.
      Point p = e.GetPosition(this.PlotPagePanel);

      // Sending the dragged element to the back and removing its offset lets the hit test at the
      // drop point find what lies under the pointer rather than the dragged element.
      System.Windows.Controls.Panel.SetZIndex(this.mElementBeingDragged, Int32.MinValue);
      this.mElementBeingDragged.RenderTransform = System.Windows.Media.Transform.Identity;

      if (this.mSelectedPlotElement == SelectedPlotElement.PLOT)
      {
        PlotPanel plotPanel = this.mElementBeingDragged as PlotPanel;

        // Dropping a plot onto another plot, or onto a line of another plot, deletes the dragged
        // plot and reinserts it at that plot's page index, which is read before the delete runs.
        HitTestResult hitTest = VisualTreeHelper.HitTest(this.PlotPagePanel, p);
        if (hitTest != null)
        {
          FrameworkElement elem = this.PlotPagePanel.FindPanelChild(hitTest.VisualHit) as FrameworkElement;
          if (elem != null)
          {
            PlotBase targetPlot = elem.Tag as PlotBase;
            if (targetPlot != null)
            {
              PlotBase dragPlot = this.mElementBeingDragged.Tag as PlotBase;
              // Dropping onto the plot's own panel issues no command.
              if (targetPlot != dragPlot)
              {
                Int32 origIndex = this.PlotPagePanel.PlotPage.IndexOfChild(dragPlot);
                Int32 targetIndex = this.PlotPagePanel.PlotPage.IndexOfChild(targetPlot);

                List<ICommand> cmds = new List<ICommand>();
                cmds.Add(new DeletePlotCommand(dragPlot));
                cmds.Add(new InsertPlotCommand(dragPlot, this.PlotPagePanel.PlotPage, targetIndex));
                // Delete and insert reach the controller as a single MacroCommand.
                this.Controller.Command = new MacroCommand(cmds);
                this.Controller.ExecuteCommand();
              }
            }

            PlotLineBase targetPlotLine = elem.Tag as PlotLineBase;
            if (targetPlotLine != null)
            {
              PlotBase lineOwnerPlot = (PlotBase)targetPlotLine.Parent;
              PlotBase dragPlot = this.mElementBeingDragged.Tag as PlotBase;
              if (lineOwnerPlot != dragPlot)
              {
                Int32 origIndex = this.PlotPagePanel.PlotPage.IndexOfChild(dragPlot);
                Int32 targetIndex = this.PlotPagePanel.PlotPage.IndexOfChild(lineOwnerPlot);

                List<ICommand> cmds = new List<ICommand>();
                cmds.Add(new DeletePlotCommand(dragPlot));
                cmds.Add(new InsertPlotCommand(dragPlot, this.PlotPagePanel.PlotPage, targetIndex));
                this.Controller.Command = new MacroCommand(cmds);
                this.Controller.ExecuteCommand();
              }
            }
          }
        }

        Panel.SetZIndex(this.mElementBeingDragged, this.mOrigZIndex);

        // The clone only served as the drag preview, so it is taken out of the page panel here.
        if (this.mElementBeingDraggedCopied)
        {
          this.PlotPagePanel.Children.Remove(this.mElementBeingDragged);
          this.mElementBeingDraggedCopied = false;
        }
      }
      else if (this.mSelectedPlotElement == SelectedPlotElement.PLOTLINE)
      {
        System.Windows.Shapes.Rectangle currPlotLine = (System.Windows.Shapes.Rectangle)this.mElementBeingDragged;

        // PlotPanelのZIndexは数値が大きい方から前面に描画される。
        PlotPanel currPlot = currPlotLine.Parent as PlotPanel;
        // Lowers the owning panel that the press raised, before the drop point is hit-tested.
        System.Windows.Controls.Panel.SetZIndex(currPlot, Int32.MinValue);

        HitTestResult hitTest = VisualTreeHelper.HitTest(this.PlotPagePanel, p);
        if (hitTest != null)
        {
          FrameworkElement elem = this.PlotPagePanel.FindPanelChild(hitTest.VisualHit) as FrameworkElement;

          // The hit may land on a rectangle or another descendant, so the parent chain is walked
          // up to the enclosing plot panel.
          PlotPanel targetPlot = FindPlotPanel(elem);

          if (currPlot != null && targetPlot != null)
          {
            // Line追加位置を判定
            PlotLinePosition pos = this.GetPlotLinePosition(currPlotLine, targetPlot, p - mOrigMousePositon);
            if (currPlot == targetPlot)
            {
              // An unchanged slot issues no command; for example, releasing a line at index 2
              // where it started yields BETWEEN 1 again, equal to the slot recorded at press time.
              if (pos != null && this.mOrigPlotLinePosition != pos)
              {
                // 同一PlotPanel中での移動
                PlotLineBase currPlotLineModel = currPlotLine.Tag as PlotLineBase;
                PlotBase targetPlotModel = currPlot.Tag as PlotBase;

                if (currPlotLineModel != null && currPlotLineModel != null)
                {
                  if (pos.Pos == PlotLinePosition.Position.TOP)
                  {
                    List<ICommand> cmds = new List<ICommand>();
                    cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                    cmds.Add(new InsertPlotLineCommand(currPlotLineModel, targetPlotModel, 0));
                    this.Controller.Command = new MacroCommand(cmds);
                    this.Controller.ExecuteCommand();
                  }
                  else if (pos.Pos == PlotLinePosition.Position.BOTTOM)
                  {
                    List<ICommand> cmds = new List<ICommand>();
                    cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                    cmds.Add(new AddPlotLineCommand(currPlotLineModel, targetPlotModel));
                    this.Controller.Command = new MacroCommand(cmds);
                    this.Controller.ExecuteCommand();
                  }
                  else if (pos.Pos == PlotLinePosition.Position.BETWEEN)
                  {
                    Vector tmpOffset = p - mOrigMousePositon;
                    // Within one plot the line's old slot is deleted first, so moving down inserts
                    // at the index of the line above: in A, B, C, D, dragging A below C gives
                    // PrevIndex 2, and deleting A leaves B, C, D, so inserting at 2 puts A after
                    // C. Moving up inserts one past it: dragging D between B and C gives PrevIndex
                    // 1 and index 2.
                    if (tmpOffset.Y > 0)
                    {
                      // 下に移動
                      List<ICommand> cmds = new List<ICommand>();
                      cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                      cmds.Add(new InsertPlotLineCommand(currPlotLineModel, targetPlotModel, pos.PrevIndex));
                      this.Controller.Command = new MacroCommand(cmds);
                      this.Controller.ExecuteCommand();
                    }
                    else
                    {
                      // 上に移動
                      List<ICommand> cmds = new List<ICommand>();
                      cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                      cmds.Add(new InsertPlotLineCommand(currPlotLineModel, targetPlotModel, pos.PrevIndex + 1));
                      this.Controller.Command = new MacroCommand(cmds);
                      this.Controller.ExecuteCommand();
                    }
                  }
                }
              }
            }
            else
            {
              PlotLineBase currPlotLineModel = currPlotLine.Tag as PlotLineBase;
              PlotBase targetPlotModel = targetPlot.Tag as PlotBase;

              // 異なるPlotPanel中への移動
              if (currPlot != null && targetPlot != null && currPlot.GetType() == targetPlot.GetType() && currPlotLineModel != null && currPlotLineModel != null)
              {
                // Line追加位置FromTarget
                if (pos != null)
                {
                  if (pos.Pos == PlotLinePosition.Position.TOP)
                  {
                    List<ICommand> cmds = new List<ICommand>();
                    cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                    cmds.Add(new InsertPlotLineCommand(currPlotLineModel, targetPlotModel, 0));
                    this.Controller.Command = new MacroCommand(cmds);
                    this.Controller.ExecuteCommand();
                  }
                  else if (pos.Pos == PlotLinePosition.Position.BOTTOM)
                  {
                    List<ICommand> cmds = new List<ICommand>();
                    cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                    cmds.Add(new AddPlotLineCommand(currPlotLineModel, targetPlotModel));
                    this.Controller.Command = new MacroCommand(cmds);
                    this.Controller.ExecuteCommand();
                  }
                  else if (pos.Pos == PlotLinePosition.Position.BETWEEN)
                  {
                    // In another plot nothing is deleted from the target's children, so the line
                    // goes one past the line above: with target lines X, Y, Z and Y above the drop
                    // point, PrevIndex is 1 and the line is inserted at 2, right after Y.
                    if ((p - mOrigMousePositon).Y > 0)
                    {
                      // 下に移動
                      List<ICommand> cmds = new List<ICommand>();
                      cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                      cmds.Add(new InsertPlotLineCommand(currPlotLineModel, targetPlotModel, pos.PrevIndex + 1));
                      this.Controller.Command = new MacroCommand(cmds);
                      this.Controller.ExecuteCommand();
                    }
                    else
                    {
                      // 上に移動
                      List<ICommand> cmds = new List<ICommand>();
                      cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                      cmds.Add(new InsertPlotLineCommand(currPlotLineModel, targetPlotModel, pos.PrevIndex + 1));
                      this.Controller.Command = new MacroCommand(cmds);
                      this.Controller.ExecuteCommand();
                    }
                  }
                }
                else
                {
                  // A null slot, as when the target panel holds no line rectangles, appends the
                  // line at the end of the target plot.
                  List<ICommand> cmds = new List<ICommand>();
                  cmds.Add(new DeletePlotLineCommand(currPlotLineModel));
                  cmds.Add(new AddPlotLineCommand(currPlotLineModel, targetPlotModel));
                  this.Controller.Command = new MacroCommand(cmds);
                  this.Controller.ExecuteCommand();
                }
              }
            }
          }
        }

        // PlotPanelを元に戻す
        Panel.SetZIndex(currPlot, this.mOrigZIndex);
      }

      // Clearing these fields gives the next press a clean start; the mouse capture was already
      // released above.
      this.mElementBeingDragged = null;
      this.mElementBeingDraggedMoved = false;

      this.mSelectedPlotElement = SelectedPlotElement.NONE;
      e.Handled = true;
    }

    /// <summary>
    /// Cancelling has no effect on this tool; an unfinished drag ends only with the button release.
    /// </summary>
    protected override void OnCancelDraw(Point p)
    {
    }

    /// <summary>
    /// Walks up the Parent chain from the hit element to the first PlotPanel, returning null when
    /// the chain ends without one.
    /// </summary>
    private PlotPanel FindPlotPanel(FrameworkElement elem)
    {
      if (elem is PlotPanel)
      {
        return (PlotPanel)elem;
      }
      else if (elem == null)
      {
        return null;
      }
      else
      {
        return this.FindPlotPanel((FrameworkElement)elem.Parent);
      }
    }

    /// <summary>
    /// Plotの位置取得
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="plotPanel"></param>
    /// <param name="offset">How far the rectangle was dragged from its layout slot; its transform is already cleared.</param>
    /// <returns>既存Plotへの挿入位置</returns>
    private PlotLinePosition GetPlotLinePosition(System.Windows.Shapes.Rectangle rect, PlotPanel plotPanel, Vector offset)
    {
      // plotPanelの子要素を走査して、PlotLine.Rectangleインスタンスをリストに追加。
      // Plotに対するPlotLineの挿入位置を相対的に比較し、Rectangleインスタンスのindexを返す。
      List<System.Windows.Shapes.Rectangle> plotLine = new List<System.Windows.Shapes.Rectangle>();
      // Children are taken in panel order, which the comparisons below treat as top to bottom; the
      // dragged rectangle itself is skipped.
      foreach (UIElement item in plotPanel.Children)
      {
        System.Windows.Shapes.Rectangle tmpRect = item as System.Windows.Shapes.Rectangle;
        if (tmpRect != null && tmpRect != rect)
        {
          plotLine.Add(tmpRect);
        }
      }

      // With no other line rectangle there is nothing to place the line against.
      if (plotLine.Count == 0)
      {
        return null;
      }

      // Above the first other line gives TOP; below the last gives BOTTOM; otherwise the result is
      // the last line whose top lies at or above the rectangle's dragged top.
      Double upper = rect.TranslatePoint(new Point(offset.X, offset.Y), plotPanel).Y;
      if (upper < plotLine[0].TranslatePoint(new Point(0.0, 0.0), plotPanel).Y)
      {
        return new PlotLinePosition(PlotLinePosition.Position.TOP, 0);
      }

      Double lower = rect.TranslatePoint(new Point(offset.X, offset.Y), plotPanel).Y;
      if (lower > plotLine[plotLine.Count - 1].TranslatePoint(new Point(0.0, 0.0), plotPanel).Y)
      {
        return new PlotLinePosition(PlotLinePosition.Position.BOTTOM, 0);
      }

      System.Windows.Shapes.Rectangle prevPlotLine = null;
      // Worked case: other lines with tops 20, 40 and 60 and a dragged top of 45 pass neither end
      // check, and the loop ends on the line at 40; a top of 65 would already have returned
      // BOTTOM.
      foreach (System.Windows.Shapes.Rectangle pltLn in plotLine)
      {
        Double rectTop = rect.TranslatePoint(new Point(offset.X, offset.Y), plotPanel).Y;
        // 要素がorigPlotLineより大きい場合
        if (rectTop >= pltLn.TranslatePoint(new Point(0.0, 0.0), plotPanel).Y)
        {
          prevPlotLine = pltLn;
        }
      }

      // This is not null here: the TOP check failed, so the first line's top is at or above the
      // rectangle, and an exactly equal top picks that line too.
      PlotLineBase plotLineBase = prevPlotLine.Tag as PlotLineBase;

      PlotBase plotBase = plotPanel.Tag as PlotBase;
      // The slot uses the model index of the line above; if either Tag is not a model object the
      // result is null, which callers treat as having no slot.
      if (plotLineBase != null && plotBase != null)
      {
        Int32 index = plotBase.IndexOfChild(plotLineBase);
        return new PlotLinePosition(PlotLinePosition.Position.BETWEEN, index);
      }

      return null;
    }
    #endregion
  }
}
