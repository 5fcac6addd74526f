/*
 * Handles selection and resizing of elements on the alphanumeric page canvas. SelectionManager, a
 * lazily created singleton, records selected elements, highlights content controls in dark blue,
 * attaches adorners to the drag canvas's adorner layer and shows the property panel matching the
 * model object held in the element's Tag. ResizingAdorner puts one thumb on the right edge of
 * output and state indicator fields, snaps the dragged width to grid columns and, on mouse
 * release, turns the width into a column count sent as a Length update command through the
 * controller. Clear undoes the highlighting and removes the adorners. DragItemsCanvas only stores
 * offsets and flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SatmonPageEditor.Commands;
using System.Windows.Media;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.UserControls;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Converters;
using System.Windows.Data;
using SatmonPageEditor.Views.Alphanumeric;

namespace SatmonPageEditor.Views.Alphanumeric
{
    /// <summary>
    /// a canvas to handle the draging of objects - it does the maths with regards to
    /// what side of the parent canvas it's at
    /// </summary>
    public class DragItemsCanvas : Canvas
    {
        /// <summary>
        /// Plain stored values with no logic in this class; they are read and written only through
        /// the properties below.
        /// </summary>
        double mOrigHorizOffset = 0;
        double mOrigVertOffset = 0;
        bool mModifyLeftOffset = false;
        bool mModifyTopOffset = false;

        public double OrigHorizOffset
        {
            get { return mOrigHorizOffset; }
            set { mOrigHorizOffset = value; }
        }

        public double OrigVertOffset
        {
            get { return mOrigVertOffset; }
            set { mOrigVertOffset = value; }
        }

        public bool ModifyLeftOffset
        {
            get { return mModifyLeftOffset; }
            set { mModifyLeftOffset = value; }
        }

        public bool ModifyTopOffset
        {
            get { return mModifyTopOffset; }
            set { mModifyTopOffset = value; }
        }
    }

    /// <summary>
    /// Resizes the width of an element.
    /// </summary>
    public class ResizingAdorner : Adorner
    {
        #region Vars

        // Resizing adorner uses Thumbs for visual elements.  
        // The Thumbs have built-in mouse input handling.
        Thumb mRight;
        
        // To store and manage the adorner's visual children.
        private VisualCollection mVisualChildren;
        /// <summary>
        /// Column width in pixels; above 1, dragging snaps the width to whole columns, otherwise it
        /// follows the mouse freely. mPreviousWidth holds the width seen at mouse down so mouse up
        /// can tell whether anything changed.
        /// </summary>
        double mGridWidth = 0;
        double mPreviousWidth = 0;
        
        /// <summary>Controller that is used to issue commands (undo/redo support)</summary>
        private Controllers.ControllerBase mController = null;

        #endregion

        // Attributes
        public double GridWidth
        {
            get { return mGridWidth; }
            set { mGridWidth = value; }
        }

        // Constructor.
        public ResizingAdorner(UIElement adornedElement, Controllers.ControllerBase controller) : base(adornedElement)
        {
            mController = controller;
            // Must exist before BuildAdornerCorner runs, because that helper adds the new thumb to
            // this collection.
            mVisualChildren = new VisualCollection(this);

            // Call a helper method to initialize the Thumbs
            // that will act as the adorner's visual children.
            BuildAdornerCorner(ref mRight, Cursors.SizeWE);

            // Add handlers for resizing.
            mRight.DragDelta += new DragDeltaEventHandler(HandleRight);
        }

        /// <summary>
        /// Runs for each drag step of the right thumb. Example with GridWidth 8 and a current width
        /// of 40: a change of +13 gives 53, GetColumn gives 6, so the width becomes 48; a change of
        /// +5 gives 45, column 5, so the width stays 40, meaning widths snap down to whole columns.
        /// The result is never narrower than the thumb's desired width.
        /// </summary>
        private void HandleRight(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            // Ensure that the Width and Height are properly initialized after the resize.
            EnforceSize(adornedElement);

            // Change the size by the amount the user drags the mouse, as long as it's larger 
            // than the width of an adorner.
            if (mGridWidth > 1)
            {
                adornedElement.Width = Math.Max(GetColumn(adornedElement.Width + args.HorizontalChange) * mGridWidth, hitThumb.DesiredSize.Width);
            }
            else
            {
                adornedElement.Width = Math.Max(adornedElement.Width + args.HorizontalChange, hitThumb.DesiredSize.Width);
            }
        }

        /// <summary>
        /// Records the width at press time; OnPreviewMouseLeftButtonUp compares against it to
        /// decide whether a command is needed.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            mPreviousWidth = adornedElement.ActualWidth;
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            // A tolerance of 0.001 absorbs rounding in layout values; a click without a real
            // resize issues no command.
            if (Math.Abs(adornedElement.ActualWidth - mPreviousWidth) > 0.001)
            {
                if (adornedElement.Tag.GetType() == typeof(OutputAlpha))
                {
                    // Drops the explicit width set while dragging so the element sizes from its
                    // content again. ActualWidth read just below still holds the dragged width,
                    // because it only changes at the next layout pass.
                    FrameworkElement el = this.AdornedElement as FrameworkElement; // resize width to initial value
                    if (el != null)
                    {
                        el.Width = double.NaN;
                    }

                    OutputAlpha oa = (OutputAlpha)adornedElement.Tag;
                    // Example: ActualWidth 48 with GridWidth 8 gives 6 columns; 51 gives 6.375,
                    // rounded to 6.
                    int newColumns = (int)Math.Round(adornedElement.ActualWidth / mGridWidth);
                    // Length is changed by a command issued through the controller rather than set
                    // directly, which keeps the change within its undo/redo handling; the property
                    // is named by a string.
                    mController.Command = UpdatePropertyCommandFactory.CreateCommand<int>(oa, "Length", newColumns);
                    mController.ExecuteCommand();
                }
                else if (adornedElement.Tag.GetType() == typeof(StateIndicator))
                {
                    // Same steps as for OutputAlpha: reset to content width, then send the rounded
                    // column count as a Length command.
                    FrameworkElement el = this.AdornedElement as FrameworkElement; // resize width to initial value
                    if (el != null)
                    {
                        el.Width = double.NaN;
                    }

                    StateIndicator si = (StateIndicator)adornedElement.Tag;
                    int newColumns = (int)Math.Round(adornedElement.ActualWidth / mGridWidth);
                    mController.Command = UpdatePropertyCommandFactory.CreateCommand<int>(si, "Length", newColumns);
                    mController.ExecuteCommand();
                }
            }
        }

        /// <summary>
        /// Places the thumb at the top of the element, centred on its right edge: with a desired
        /// element width of 48 and an adorner width of 10, the thumb rectangle starts at x = 43.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double desiredWidth = AdornedElement.DesiredSize.Width;
            // adornerWidth & adornerHeight are used for placement as well.
            double adornerWidth = this.DesiredSize.Width;
            double adornerHeight = this.DesiredSize.Height;

            mRight.Arrange(new Rect(desiredWidth - adornerWidth / 2,
                0, adornerWidth, adornerHeight));

            return finalSize;
        }

        // Helper method to instantiate the corner Thumbs, set the Cursor property, 
        // set some appearance properties, and add the elements to the visual tree.
        void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor)
        {
            // Builds the thumb once; an already assigned reference is left as it is.
            if (cornerThumb != null) return;

            cornerThumb = new Thumb();

            // Set some arbitrary visual characteristics.
            cornerThumb.Cursor = customizedCursor;
            // This 10 by 10 size is also the lower bound for width in HandleRight, which uses the
            // thumb's desired size.
            cornerThumb.Height = cornerThumb.Width = 10;
            cornerThumb.Opacity = 0.5;
            cornerThumb.Background = new SolidColorBrush(Colors.MediumBlue);

            mVisualChildren.Add(cornerThumb);
        }

        // This method ensures that the Widths and Heights are initialized.  
        // Sizing to content produces Width and Height values of Double.NaN.  
        // Because this Adorner explicitly resizes, the Width and Height need to be 
        // set first.  It also sets the maximum size of the adorned element.
        void EnforceSize(FrameworkElement adornedElement)
        {
            // Equals is used because Double.NaN == Double.NaN is false while NaN.Equals(NaN) is
            // true; elements sized to content report NaN here and get their desired size instead.
            if (adornedElement.Width.Equals(Double.NaN))
                adornedElement.Width = adornedElement.DesiredSize.Width;
            if (adornedElement.Height.Equals(Double.NaN))
                adornedElement.Height = adornedElement.DesiredSize.Height;

            // Caps the element to its parent's current size so a drag cannot grow it past the
            // parent.
            FrameworkElement parent = adornedElement.Parent as FrameworkElement;
            if (parent != null)
            {
                adornedElement.MaxHeight = parent.ActualHeight;
                adornedElement.MaxWidth = parent.ActualWidth;
            }
        }

        // Override the VisualChildrenCount and GetVisualChild properties to interface with 
        // the adorner's visual collection.
        protected override int VisualChildrenCount { get { return mVisualChildren.Count; } }
        /// <summary>
        /// Index 0 is the right thumb, the only child ever added.
        /// </summary>
        protected override Visual GetVisualChild(int index) { return mVisualChildren[index]; }

        /// <summary>Returns the index of the column containing given x-coordinate</summary>
        int GetColumn(double x)
        {
            // Example: x = 53 with GridWidth 8 gives column 6; x = -1 gives -1, since Floor rounds
            // toward negative infinity.
            return (int)Math.Floor(x / mGridWidth);
        }
    }

    /// <summary>
    /// Singleton that keeps the current selection in step with adorners, highlight colour and the
    /// property panels; mSelectedItems and mLastSelectedItem are inherited from the base class.
    /// </summary>
    public class SelectionManager : SelectionManagerBase
    {
        #region Vars
        /// <summary>singleton instance</summary>
        private static SelectionManager mSelectionManager = null;
        /// <summary>Manages adorners</summary>
        private Stack<Adorner> mAdorners = new Stack<Adorner>(1);
        #endregion

        #region Attributes
        /// <summary>returns the bounding rectangle of all selected controls</summary>
        public override Rect BoundingRect
        {
            // Starts from an empty rectangle, so an empty selection yields (0,0,0,0). Example:
            // elements at (10,20) sized 30x10 and at (50,5) sized 10x10 give (10,5,50,25).
            get
            {
                Rect r = new Rect(0, 0, 0, 0);
                foreach (FrameworkElement fe in mSelectedItems)
                {
                    // first time around we can't do a union so use the first one as an initiator
                    if (r.Width == 0 && r.Height == 0)
                    {
                        // A zero-size accumulated rectangle counts as not started, so it is
                        // replaced instead of unioned; this also applies when the first element
                        // itself has zero size.
                        r = GetBounds(fe);
                    }
                    else
                    {
                        r = Rect.Union(r, GetBounds(fe));
                    }
                }
                return r;
            }
        }

        /// <summary>Returns the object boundaries</summary>
        /// <param name="item">object to get boundaries from</param>
        public static Rect GetBounds(FrameworkElement item)
        {
            // Lines are measured from their end points, not from their Canvas position. Example:
            // X1=40, X2=10, Y1=Y2=5 gives (10,5,30,0).
            if (item is System.Windows.Shapes.Line)
            {
                System.Windows.Shapes.Line line = (System.Windows.Shapes.Line)item;
                return new Rect(Math.Min(line.X1, line.X2), Math.Min(line.Y1, line.Y2),
                    Math.Abs(line.X2 - line.X1), Math.Abs(line.Y2 - line.Y1));
            }
            else
            {
                // Other elements use Canvas.Left and Canvas.Top, which are NaN when never set,
                // plus their laid-out size.
                return new Rect(Canvas.GetLeft(item), Canvas.GetTop(item),
                    item.ActualWidth, item.ActualHeight);
            }
        }
        #endregion

        #region Variables
        /// <summary>Returns the drag canvas</summary>
        private DragCanvas DragCanvas
        {
            // These accessors look up ViewManager.Instance on every use, so they reflect its
            // current objects and keep no state here.
            get { return ViewManager.Instance.DragCanvas; }
        }

        /// <summary>Returns the controller</summary>
        private Controllers.ANDController Controller
        {
            get { return ViewManager.Instance.Controller; }
        }

        /// <summary>Returns the canvas manager</summary>
        private CanvasManager CanvasManager
        {
            get { return ViewManager.Instance.CanvasManager; }
        }

        /// <summary>Returns the property window for fixed alphanumeric fields</summary>
        private FixedAlphaProperties FixedAlphaProperties
        {
            get { return ViewManager.Instance.FixedAlphaProperties; }
        }
        /// <summary>Returns the property window for static alphanumeric fields</summary>
        private StaticAlphaProperties StaticAlphaProperties
        {
            get { return ViewManager.Instance.StaticAlphaProperties; }
        }
        /// <summary>Returns the property window for output alphanumeric fields</summary>
        private OutputAlphaProperties OutputAlphaProperties
        {
            get { return ViewManager.Instance.OutputAlphaProperties; }
        }
        /// <summary>Returns the property window for graphical fields</summary>
        private GraphicalLineProperties GraphicalLineProperties
        {
            get { return ViewManager.Instance.GraphicalLineProperties; }
        }
        /// <summary>Returns the property window for state indicator fields</summary>
        public StateIndicatorProperties StateIndicatorProperties
        {
            get { return ViewManager.Instance.StateIndicatorProperties; }
        }
        #endregion
  
        /// <summary>Singleton instance</summary>
        static public SelectionManager Instance
        {
            get
            {
                // Created on first access; the constructor is private, so this is the only way to
                // get an instance.
                if (mSelectionManager == null)
                {
                    mSelectionManager = new SelectionManager();
                }
                return mSelectionManager;
            }
        }

        /// <summary>Constructor</summary>
        private SelectionManager()
        {
        }

        /// <summary>Clears the selection</summary>
        public override void Clear()
        {
            // Removes every adorner pushed by AddItem or AddItems from the drag canvas's layer
            // before the selection list is emptied.
            while (mAdorners.Count > 0)
            {
                DragCanvas.AdornerLayer.Remove(mAdorners.Pop());
            }
            foreach (FrameworkElement elem in mSelectedItems)
            {
                 // Only Label elements get their BackColor binding back, undoing the ClearBinding
                 // done when they were selected; the brush comes through the converter from
                 // ConverterFactory.
                 Label control = elem as Label;
                 if (control != null)
                 {
                     // Reconnect back color
                     DataBindingUtils.CreateBinding(control.Tag, AlphaBase.BackColorProperty,
                         control, Control.BackgroundProperty,
                         ConverterFactory.GetStringToBrushConverter());
                 }
            }
            // Emptied after the loop because the loop still reads the list.
            mSelectedItems.Clear();
        }

        /// <summary>Adds given item to the selection</summary>
        /// <param name="item">item to be added</param>
        public override void AddItem(FrameworkElement item)
        {
            mLastSelectedItem = item;

            // The adorner layer is looked up once and cached on the drag canvas for later calls.
            if (DragCanvas.AdornerLayer == null)
            {
                DragCanvas.AdornerLayer = AdornerLayer.GetAdornerLayer(DragCanvas);
            }
            // Existing adorners are removed first, so only the newest item carries a handle even
            // when earlier items stay selected.
            while (mAdorners.Count > 0)
            {
                DragCanvas.AdornerLayer.Remove(mAdorners.Pop());
            }
            // Output and state indicator fields get a width handle snapped to the grid; lines get
            // a LineAdorner given the canvas size and both grid dimensions; other types get no
            // adorner.
            if (item.Tag.GetType() == typeof(OutputAlpha))
            {
                ResizingAdorner rectAdorner = new ResizingAdorner(item, Controller);
                rectAdorner.GridWidth = CanvasManager.GridWidth;
                DragCanvas.AdornerLayer.Add(rectAdorner);
                mAdorners.Push(rectAdorner);
            }
            else if (item.Tag.GetType() == typeof(Line))
            {
                LineAdorner lineAdorner = new LineAdorner(item, Controller, new Size(CanvasManager.Width, CanvasManager.Height));
                lineAdorner.GridWidth = CanvasManager.GridWidth;
                lineAdorner.GridHeight = CanvasManager.GridHeight;
                DragCanvas.AdornerLayer.Add(lineAdorner);
                mAdorners.Push(lineAdorner);
            }
            else if (item.Tag.GetType() == typeof(StateIndicator))
            {
                ResizingAdorner rectAdorner = new ResizingAdorner(item, Controller);
                rectAdorner.GridWidth = CanvasManager.GridWidth;
                DragCanvas.AdornerLayer.Add(rectAdorner);
                mAdorners.Push(rectAdorner);
            }
            // All panels are hidden, then the one matching the exact Tag type is shown; a type
            // outside these five leaves none visible. GetType comparisons match exact types only,
            // so subclasses fall through every branch.
            OutputAlphaProperties.Visibility = Visibility.Hidden;
            StaticAlphaProperties.Visibility = Visibility.Hidden;
            FixedAlphaProperties.Visibility = Visibility.Hidden;
            GraphicalLineProperties.Visibility = Visibility.Hidden;
            StateIndicatorProperties.Visibility = Visibility.Hidden;
            if (item.Tag.GetType() == typeof(OutputAlpha))
            {
                OutputAlpha oa = (OutputAlpha)item.Tag;
                OutputAlphaProperties.OutputAlpha = oa;
                OutputAlphaProperties.Visibility = Visibility.Visible;
                // Errors from building the bindings are swallowed here, so the panel is still
                // shown and the header still set.
                try
                {
                    OutputAlphaProperties.CreateBindings();
                }
                catch (Exception)
                {
                    //  do nothing
                }
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Parameter Field Properties");
            }
            else if (item.Tag.GetType() == typeof(StaticAlpha))
            {
                StaticAlphaProperties.StaticAlpha = (StaticAlpha)item.Tag;
                StaticAlphaProperties.Visibility = Visibility.Visible;
                // Unlike the output and state indicator branches, an exception from CreateBindings
                // here reaches the caller.
                StaticAlphaProperties.CreateBindings();
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Static Field Properties");
            }
            else if (item.Tag.GetType() == typeof(FixedAlpha))
            {
                FixedAlpha fa = (FixedAlpha)item.Tag;
                FixedAlphaProperties.FixedAlpha = fa;
                FixedAlphaProperties.Visibility = Visibility.Visible;
                FixedAlphaProperties.CreateBindings();
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Text Field Properties");
            }
            else if (item.Tag.GetType() == typeof(Line))
            {
                Line gl = (Line)item.Tag;
                GraphicalLineProperties.Line = gl;
                GraphicalLineProperties.Visibility = Visibility.Visible;
                GraphicalLineProperties.CreateBindings();
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected Line Properties");
            }
            else if (item.Tag.GetType() == typeof(StateIndicator))
            {
                StateIndicator si = (StateIndicator)item.Tag;
                StateIndicatorProperties.StateIndicator = si;
                StateIndicatorProperties.Visibility = Visibility.Visible;
                try
                {
                    StateIndicatorProperties.CreateBindings();
                }
                catch (Exception)
                {
                    //  do nothing
                }
                MainWindow.ItemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Selected State Indicator Field Properties");
            }
            // Re-adding an item already selected refreshes its panel and adorner without
            // duplicating it in the list.
            if (!mSelectedItems.Contains(item))
            {
                mSelectedItems.Add(item);
            }
            // The BackColor binding is removed so the dark blue highlight is not replaced when the
            // model's colour changes; Clear restores it for labels. Only ContentControl elements
            // get the highlight.
            BindingOperations.ClearBinding(item, Control.BackgroundProperty);
            if (item is ContentControl)
            {
                ((ContentControl)item).Background = Brushes.DarkBlue;
            }

        }

        /// <summary>Adds given items to the selection</summary>
        /// <param name="items">items to be added</param>
        public void AddItems(List<FrameworkElement> items)
        {
            // An empty list changes nothing, including the current selection.
            if (items.Count == 0)
            {
                return;
            }

            if (items.Count == 1)
            {
                // A single item goes through AddItem, which also gives output and state indicator
                // fields their resize handle and wraps some binding calls in try blocks.
                AddItem(items[0]);
                return;
            }

            // according to data type for last item show corresponding property window
            mLastSelectedItem = items[items.Count - 1];

            if (DragCanvas.AdornerLayer == null)
            {
                DragCanvas.AdornerLayer = AdornerLayer.GetAdornerLayer(DragCanvas);
            }
            // Old adorners are removed before any new line adorners are added.
            while (mAdorners.Count > 0)
            {
                DragCanvas.AdornerLayer.Remove(mAdorners.Pop());
            }
            // Each pass hides every panel and shows the one for the current item, so after the
            // loop only the last item's panel is visible, and a panel's model property ends up
            // holding the last item of its type.
            foreach (FrameworkElement fe in items)
            {
                OutputAlphaProperties.Visibility = Visibility.Hidden;
                FixedAlphaProperties.Visibility = Visibility.Hidden;
                StaticAlphaProperties.Visibility = Visibility.Hidden;
                GraphicalLineProperties.Visibility = Visibility.Hidden;
                StateIndicatorProperties.Visibility = Visibility.Hidden;
                // Only lines receive an adorner in a multiple selection; output and state
                // indicator fields get no resize handle here.
                if (fe.Tag.GetType() == typeof(OutputAlpha))
                {
                    OutputAlphaProperties.OutputAlpha = (OutputAlpha)fe.Tag;
                    OutputAlphaProperties.Visibility = Visibility.Visible;
                }
                else if (fe.Tag.GetType() == typeof(StaticAlpha))
                {
                    StaticAlphaProperties.StaticAlpha = (StaticAlpha)fe.Tag;
                    StaticAlphaProperties.Visibility = Visibility.Visible;
                }
                else if (fe.Tag.GetType() == typeof(FixedAlpha))
                {
                    FixedAlphaProperties.FixedAlpha = (FixedAlpha)fe.Tag;
                    FixedAlphaProperties.Visibility = Visibility.Visible;
                }
                else if (fe.Tag.GetType() == typeof(StateIndicator))
                {
                    StateIndicatorProperties.StateIndicator = (StateIndicator)fe.Tag;
                    StateIndicatorProperties.Visibility = Visibility.Visible;
                }
                else if (fe.Tag.GetType() == typeof(Line))
                {
                    Line gl = (Line)fe.Tag;
                    GraphicalLineProperties.Line = gl;
                    GraphicalLineProperties.Visibility = Visibility.Visible;
                    // Each selected line gets its own adorner, so the stack can hold several, all
                    // removed by Clear or the next AddItem or AddItems.
                    LineAdorner lineAdorner = new LineAdorner(fe, Controller, new Size(CanvasManager.Width, CanvasManager.Height));
                    lineAdorner.GridWidth = CanvasManager.GridWidth;
                    lineAdorner.GridHeight = CanvasManager.GridHeight;
                    DragCanvas.AdornerLayer.Add(lineAdorner);
                    mAdorners.Push(lineAdorner);
                }
                if (!mSelectedItems.Contains(fe))
                {
                    mSelectedItems.Add(fe);
                }
                BindingOperations.ClearBinding(fe, Control.BackgroundProperty);
                if (fe is ContentControl)
                {
                    ((ContentControl)fe).Background = Brushes.DarkBlue;
                }
            }
            // Bindings are made once for the last item.
            if (items[items.Count - 1].Tag.GetType() == typeof(OutputAlpha))
            {
                // Exceptions from CreateBindings are not caught in this block and propagate to the
                // caller.
                OutputAlphaProperties.CreateBindings();
            }
            else if (items[items.Count - 1].Tag.GetType() == typeof(StaticAlpha))
            {
                StaticAlphaProperties.CreateBindings();
            }
            else if (items[items.Count - 1].Tag.GetType() == typeof(FixedAlpha))
            {
                FixedAlphaProperties.CreateBindings();
            }
            else if (items[items.Count - 1].Tag.GetType() == typeof(StateIndicator))
            {
                StateIndicatorProperties.CreateBindings();
            }
            else if (items[items.Count - 1].Tag.GetType() == typeof(Line))
            {
                // The line panel's bindings are built here once, even when several lines were
                // given adorners above.
                GraphicalLineProperties.CreateBindings();
            }
        }

        static ColorConverter mColorConverter = new ColorConverter();
    }
}
