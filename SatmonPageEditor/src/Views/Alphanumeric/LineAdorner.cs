using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SatmonPageEditor.Commands;

namespace SatmonPageEditor.Views.Alphanumeric
{
    /// <summary>
    /// Moves the end points of a graphical line. Each end carries a thumb; dragging it moves that
    /// end, and the release stores the new ends in the line model as one undoable step.
    /// </summary>
    public class LineAdorner : Adorner
    {
        #region Vars
        /// <summary>size of the thumbs in pixels</summary>
        private const double ThumbSize = 10;

        // The Thumbs have built-in mouse input handling.
        Thumb mStart;
        Thumb mEnd;

        // To store and manage the adorner's visual children.
        private VisualCollection mVisualChildren;
        double mGridWidth = 0;
        double mGridHeight = 0;
        /// <summary>size of the canvas; the ends are kept inside it</summary>
        private Size mCanvasSize;

        /// <summary>end points at the start of the gesture, in pixels</summary>
        double mPreviousX1 = 0;
        double mPreviousY1 = 0;
        double mPreviousX2 = 0;
        double mPreviousY2 = 0;

        /// <summary>Controller that is used to issue commands (undo/redo support)</summary>
        private Controllers.ControllerBase mController = null;
        #endregion

        #region Attributes
        public double GridWidth
        {
            get { return mGridWidth; }
            set { mGridWidth = value; }
        }

        public double GridHeight
        {
            get { return mGridHeight; }
            set { mGridHeight = value; }
        }

        /// <summary>the adorned line</summary>
        private System.Windows.Shapes.Line Line
        {
            get { return (System.Windows.Shapes.Line)AdornedElement; }
        }
        #endregion

        #region Constructors
        public LineAdorner(UIElement adornedLine, Controllers.ControllerBase controller, Size canvasSize) : base(adornedLine)
        {
            mController = controller;
            mCanvasSize = canvasSize;
            mVisualChildren = new VisualCollection(this);

            BuildAdornerThumb(ref mStart);
            BuildAdornerThumb(ref mEnd);

            mStart.DragStarted += new DragStartedEventHandler(HandleDragStarted);
            mEnd.DragStarted += new DragStartedEventHandler(HandleDragStarted);
            mStart.DragDelta += new DragDeltaEventHandler(HandleStart);
            mEnd.DragDelta += new DragDeltaEventHandler(HandleEnd);
            mStart.DragCompleted += new DragCompletedEventHandler(HandleDragCompleted);
            mEnd.DragCompleted += new DragCompletedEventHandler(HandleDragCompleted);
        }
        #endregion

        #region Methods
        /// <summary>Records the end points so the release can tell what moved</summary>
        private void HandleDragStarted(object sender, DragStartedEventArgs args)
        {
            mPreviousX1 = Line.X1;
            mPreviousY1 = Line.Y1;
            mPreviousX2 = Line.X2;
            mPreviousY2 = Line.Y2;
        }

        /// <summary>Moves the start point to the mouse</summary>
        private void HandleStart(object sender, DragDeltaEventArgs args)
        {
            Point p = GetPoint();
            // SetCurrentValue keeps the binding to the model, which takes over again on release.
            Line.SetCurrentValue(System.Windows.Shapes.Line.X1Property, p.X);
            Line.SetCurrentValue(System.Windows.Shapes.Line.Y1Property, p.Y);
            InvalidateArrange();
        }

        /// <summary>Moves the end point to the mouse</summary>
        private void HandleEnd(object sender, DragDeltaEventArgs args)
        {
            Point p = GetPoint();
            Line.SetCurrentValue(System.Windows.Shapes.Line.X2Property, p.X);
            Line.SetCurrentValue(System.Windows.Shapes.Line.Y2Property, p.Y);
            InvalidateArrange();
        }

        /// <summary>
        /// The mouse position in line coordinates (the line sits at the canvas origin), kept inside
        /// the canvas and put on a cell centre when the graphical line tool snaps to the grid.
        /// </summary>
        private Point GetPoint()
        {
            Point p = Mouse.GetPosition(AdornedElement);
            p.X = Math.Max(0, Math.Min(p.X, mCanvasSize.Width));
            p.Y = Math.Max(0, Math.Min(p.Y, mCanvasSize.Height));
            if (SatmonPageEditor.Tools.Alphanumeric.GraphicalLineTool.SnapToGrid)
            {
                // Same snapping as the graphical line tool: with GridWidth 10, x 23 gives 25. The
                // last cell's centre is the farthest a point can go.
                p.X = (Math.Min(Math.Floor(p.X / mGridWidth), Math.Floor(mCanvasSize.Width / mGridWidth) - 1) + 0.5) * mGridWidth;
                p.Y = (Math.Min(Math.Floor(p.Y / mGridHeight), Math.Floor(mCanvasSize.Height / mGridHeight) - 1) + 0.5) * mGridHeight;
            }
            return p;
        }

        /// <summary>
        /// Stores the moved ends in the model, in grid units, as one undoable macro. A click without
        /// a move issues no command.
        /// </summary>
        private void HandleDragCompleted(object sender, DragCompletedEventArgs args)
        {
            Models.Alphanumeric.Line lineModel = (Models.Alphanumeric.Line)Line.Tag;
            List<Commands.ICommand> lChanges = new List<Commands.ICommand>();
            if (Line.X1 != mPreviousX1)
            {
                lChanges.Add(UpdatePropertyCommandFactory.CreateCommand<double>(lineModel, "X1", Line.X1 / mGridWidth));
            }
            if (Line.Y1 != mPreviousY1)
            {
                lChanges.Add(UpdatePropertyCommandFactory.CreateCommand<double>(lineModel, "Y1", Line.Y1 / mGridHeight));
            }
            if (Line.X2 != mPreviousX2)
            {
                lChanges.Add(UpdatePropertyCommandFactory.CreateCommand<double>(lineModel, "X2", Line.X2 / mGridWidth));
            }
            if (Line.Y2 != mPreviousY2)
            {
                lChanges.Add(UpdatePropertyCommandFactory.CreateCommand<double>(lineModel, "Y2", Line.Y2 / mGridHeight));
            }
            if (lChanges.Count > 0)
            {
                mController.Command = new MacroCommand(lChanges);
                mController.ExecuteCommand();
            }
            InvalidateArrange();
        }

        /// <summary>Centres a thumb on each end of the line</summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            mStart.Arrange(new Rect(Line.X1 - ThumbSize / 2, Line.Y1 - ThumbSize / 2, ThumbSize, ThumbSize));
            mEnd.Arrange(new Rect(Line.X2 - ThumbSize / 2, Line.Y2 - ThumbSize / 2, ThumbSize, ThumbSize));
            return finalSize;
        }

        // Helper method to instantiate a Thumb, set some appearance properties, and add it to the
        // visual tree.
        void BuildAdornerThumb(ref Thumb thumb)
        {
            if (thumb != null) return;

            thumb = new Thumb();

            thumb.Cursor = Cursors.Hand;
            thumb.Height = thumb.Width = ThumbSize;
            thumb.Opacity = 0.5;
            thumb.Background = new SolidColorBrush(Colors.MediumBlue);

            mVisualChildren.Add(thumb);
        }

        // Override the VisualChildrenCount and GetVisualChild properties to interface with
        // the adorner's visual collection.
        protected override int VisualChildrenCount { get { return mVisualChildren.Count; } }
        protected override Visual GetVisualChild(int index) { return mVisualChildren[index]; }
        #endregion
    }
}
