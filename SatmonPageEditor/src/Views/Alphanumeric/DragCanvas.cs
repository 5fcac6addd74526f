/*
 * Hosts the views of an alphanumeric page on a single shared WPF canvas. It adds right-click cut,
 * copy, paste and delete, z-order changes, drops of dragged parameter names, and red or purple
 * highlights from page checks. Every page edit is sent as an AddItemCommand or DeleteItemCommand,
 * often grouped in a MacroCommand, by setting Controller.Command and then calling ExecuteCommand.
 * A right-click records the item under the cursor and the cursor position, and the menu handlers
 * read both later, so the menu only works after that right-click. Copy and cut put clones into
 * mCopyItemsCanvas, placed relative to the copied group's top-left corner, and paste clones them
 * again at the new spot.
 */
using SatmonPageEditor.Commands;
using SatmonPageEditor.Commands.Alphanumeric;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Tools;
using SatmonPageEditor.UserControls;
using SatmonPageEditor.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Path = System.Windows.Shapes.Path;
using Line = System.Windows.Shapes.Line;
using ICommand = SatmonPageEditor.Commands.ICommand;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using GALNONIX.Satmon.CoreLib;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace SatmonPageEditor.Views.Alphanumeric
{
    /// <summary>
    /// This class represents a Canvas that allows to drag
    /// child elements around its area.
    /// </summary>
    public class DragCanvas : Canvas
    {
        /// <summary>
        /// Canvases that group views. mCopyItemsCanvas acts as the clipboard and keeps clones
        /// between pastes. mPasteItemsCanvas is filled only for the length of one paste, to place
        /// the group before its items are added to the page.
        /// </summary>
        private DragItemsCanvas mDragItemsCanvas = new DragItemsCanvas();
        private DragItemsCanvas mCopyItemsCanvas = new DragItemsCanvas();
        private DragItemsCanvas mPasteItemsCanvas = new DragItemsCanvas();
        private ContextMenu mContextMenu = new ContextMenu();
        /// <summary>
        /// Clones made by the last copy or cut. Paste reads only its Count, to tell whether
        /// anything was copied; the positioned clones it pastes come from mCopyItemsCanvas.
        /// </summary>
        private List<FrameworkElement> mCopiedItems = new List<FrameworkElement>();
        /// <summary>
        /// Views that a page check has recolored red (invalid) or purple (overlapping), kept so the
        /// next check can restore their bound background.
        /// </summary>
        private List<FrameworkElement> mInvalidItems = new List<FrameworkElement>();
        private List<FrameworkElement> mOverlappingItems = new List<FrameworkElement>();
        /// <summary>
        /// Set from outside this class. While true, a right-button release does not open the
        /// context menu.
        /// </summary>
        private bool mLeftMouseButtonDown = false;
        private Shape mSelection = null;
        /// <summary>
        /// The canvas child found under the cursor at the last right-click, or null when the click
        /// hit empty canvas; the Cut, Copy and Delete handlers do nothing while it is null.
        /// </summary>
        private FrameworkElement mContextMenuItem = null;
        /// <summary>
        /// Cursor position at the last right-click. Paste compares it with mCopyMousePosition to
        /// work out how far to move the copied group.
        /// </summary>
        private Point mContextMenuMousePosition = new Point(0,0);
        private Rect mCopiedItemsBoundingRect = new Rect();
        /// <summary>
        /// Reference point recorded when copying: the right-click position for menu copies, or the
        /// selection's top-left corner for Copy() and Cut().
        /// </summary>
        private Point mCopyMousePosition = new Point(0, 0);
        private ToolManager mToolManager = ToolManager.Instance;
        private MainWindow mMainWindow = null;

        /// <summary>
        /// Looked up from the running application the first time it is read and then cached. It
        /// stays null, and is looked up again on each read, while the application's main window is
        /// not a MainWindow.
        /// </summary>
        public MainWindow MainWindow
        {
            get
            {
                if (mMainWindow == null)
                {
                    mMainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
                }
                return mMainWindow;
            }
        }
        public UIElementCollection Elements { get { return Children; } }
        /// <summary>
        /// Each assignment also adds the shape to Children, so the shape is drawn as part of this
        /// canvas.
        /// </summary>
        public Shape Selection
        {
            get { return mSelection; }
            set { mSelection = value; Children.Add(mSelection); }
        }
        public AdornerLayer AdornerLayer { get; set; }
        private SelectionManager SelectionManager
        {
            get { return ViewManager.Instance.SelectionManager; }
        }
        private ANDController Controller 
        { 
            get { return ViewManager.Instance.Controller; } 
        }
        private CanvasManager CanvasManager
        {
            get { return ViewManager.Instance.CanvasManager; }
        }
        private FixedAlphaProperties FixedAlphaProperties
        {
            get { return ViewManager.Instance.FixedAlphaProperties; }
        }
        private StaticAlphaProperties StaticAlphaProperties
        {
            get { return ViewManager.Instance.StaticAlphaProperties; }
        }
        private OutputAlphaProperties OutputAlphaProperties
        {
            get { return ViewManager.Instance.OutputAlphaProperties; }
        }
        private StateIndicatorProperties StateIndicatorProperties
        {
            get { return ViewManager.Instance.StateIndicatorProperties; }
        }
        public bool LeftMouseButtonDown
        {
            get { return mLeftMouseButtonDown; }
            set { mLeftMouseButtonDown = value; }
        }
        private Config mConfig;

        private static DragCanvas mCanvas = null;
        /// <summary>
        /// Created on first access. The constructor is private, so every caller shares this one
        /// canvas.
        /// </summary>
        public static DragCanvas Instance
        {
            get
            {
                if (mCanvas == null)
                {
                    mCanvas = new DragCanvas();
                }
                return mCanvas;
            }
        }

		private DragCanvas()
        {
            mConfig = Config.Instance;
            // Drag-over and drop are handled in the preview (tunnelling) phase, so this canvas
            // sees them before any child view does.
            AllowDrop = true;
            PreviewDragOver += OnDragOver;
            PreviewDrop += OnDrop;
            // Focusable must be true for the Focus() call in the right-click handler to take
            // effect.
            Focusable = true;

            // The drag-items canvas gets a fully transparent brush, while the copy and paste
            // canvases get opaque red.
            mDragItemsCanvas.Background = new SolidColorBrush(Color.FromArgb(0,0,0,0));
            mCopyItemsCanvas.Background = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
            mPasteItemsCanvas.Background = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));

            InitContextMenu();
        }

		/// <summary>
		/// Builds the Cut, Copy, Paste and Delete entries once. The menu is opened by hand on
		/// right-button release rather than through a ContextMenu property.
		/// </summary>
		private void InitContextMenu()
		{
			var cutMenuItem = new MenuItem();
			cutMenuItem.Header = "Cut";
			cutMenuItem.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnCutClick));
			mContextMenu.Items.Add(cutMenuItem);

			var copyMenuItem = new MenuItem();
			copyMenuItem.Header = "Copy";
			copyMenuItem.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnCopyClick));
			mContextMenu.Items.Add(copyMenuItem);

			var pasteMenuItem = new MenuItem();
			pasteMenuItem.Header = "Paste";
			pasteMenuItem.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnPasteClick));
			mContextMenu.Items.Add(pasteMenuItem);

            mContextMenu.Items.Add(new Separator());

            var deleteMenuItem = new MenuItem();
			deleteMenuItem.Header = "Delete";
			deleteMenuItem.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnDeleteClick));
			mContextMenu.Items.Add(deleteMenuItem);
		}

		
		/// <summary>
		/// Changes the ZIndex of the given element to be the largest
		/// number amongst the Canvas.Children collection.
		/// </summary>
		/// <param name="element"></param>
		public void BringToFront(UIElement element)
		{
			UpdateZOrder(element, true);
		}

		/// <summary>
		/// Changes the ZIndex of the given element to be the lowest
		/// number amongst the Canvas.Children collection.
		/// </summary>
		/// <param name="element"></param>
		public void SendToBack(UIElement element)
		{
			UpdateZOrder(element, false);
		}

        /// <summary>
        /// Opens the menu on every right-button release unless a left-button drag is in progress.
        /// The event is always marked handled, so the release does not travel further up the tree.
        /// </summary>
        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonUp(e);
            if (mLeftMouseButtonDown == false)
            {
                Focus();
                mContextMenuMousePosition = Mouse.GetPosition(this);
                // Resolves the event source to the canvas child that contains it, so a click on a
                // nested part of a view still targets the whole item.
                mContextMenuItem = CanvasUtils.FindCanvasChild(this, e.Source as DependencyObject) as FrameworkElement;
                mContextMenu.IsOpen = true;
            }
            e.Handled = true;
        }

		#region Z-Order Routines

		/// <summary>
		/// Moves one child to the top or bottom of the stack and shifts the children it passes by
		/// one to keep the order. For example, with Z values A=0, B=1, C=2, bringing A to front
		/// gives minMaxZ=2 and delta=-1, so B becomes 0, C becomes 1 and A becomes 2. Sending C to
		/// back gives minMaxZ=0 and delta=+1, so A becomes 1, B becomes 2 and C becomes 0.
		/// </summary>
		private void UpdateZOrder(UIElement element, bool bringToFront)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (!this.Children.Contains(element))
				throw new ArgumentException("Must be a child element of the Canvas.", "element");

			//
			// determine what the lowest (or highest) index is amongst
			// the Canvas.Children collection.
			int minMaxZ = -1;
            // The top Z value is the number of non-collapsed children minus one; the bottom value
            // is always 0.
            if (bringToFront)
            {
                foreach (UIElement child in Children)
                {
                    if (child.Visibility != Visibility.Collapsed)
                    {
                        minMaxZ += 1;
                    }
                }
            }
            else
            {
                minMaxZ = 0;
            }

            int delta = (minMaxZ == 0) ? 1 : -1;

            // now determine the current Z order of the element to be re-positioned.
            int curZ = Panel.GetZIndex(element);
            foreach (UIElement child in Children)
            {
                if (child == element)
                {
                    Panel.SetZIndex(element, minMaxZ);
                }
                else
                {
                    int nZ = Panel.GetZIndex(child);
                    // Only children on the far side of the element's old Z value are shifted.
                    // Children already behind it (when bringing to front) or in front of it (when
                    // sending to back) keep their values.
                    if ((bringToFront && curZ < nZ) || (!bringToFront && nZ < curZ))
                    {
                        Panel.SetZIndex(child, (nZ + delta));
                    }
                }
            }
		}
		#endregion

        /// <summary>
        /// A right-click on a selected item deletes the whole selection as one MacroCommand. A
        /// right-click on an unselected item deletes only that item.
        /// </summary>
        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            if (mContextMenuItem != null)
            {
                if (SelectionManager.SelectedItems.Contains(mContextMenuItem))
                {
                    List<ICommand> commands = new List<ICommand>();
                    foreach (FrameworkElement item in SelectionManager.SelectedItems)
                    {
                        ICommand command = new DeleteItemCommand(CanvasManager, (SatmonPageEditor.Models.Alphanumeric.Page)MainWindow.Page, item);
                        commands.Add(command);
                    }
                    Controller.Command = new MacroCommand(commands);
                    Controller.ExecuteCommand();
                }
                else
                {
                    Controller.Command = new DeleteItemCommand(CanvasManager, (SatmonPageEditor.Models.Alphanumeric.Page)MainWindow.Page, mContextMenuItem);
                    Controller.ExecuteCommand();
                }
                // Cleared so that a later menu action cannot act on the deleted item.
                mContextMenuItem = null;
            }
        }

        /// <summary>
        /// Records the copied group's bounds, which paste reuses as its starting rectangle, and
        /// places the copy canvas over that area.
        /// </summary>
        private void SetupCopyItemsCanvas(Rect bounds)
        {
            mCopiedItemsBoundingRect = bounds;
            var rect = mCopiedItemsBoundingRect;

            Canvas.SetLeft(mCopyItemsCanvas, rect.X);
            Canvas.SetTop(mCopyItemsCanvas, rect.Y);
            mCopyItemsCanvas.Width = rect.Width;
            // One pixel is taken off the height, as in OnPasteClick, to leave room for the
            // selection rectangle, and not below zero (a lone horizontal line).
            mCopyItemsCanvas.Height = Math.Max(0, rect.Height-1); 
        }

        /// <summary>
        /// Clones every selected item into the copy canvas. The delete commands are built for every
        /// item but run, as one MacroCommand after the loop, only when cut is true.
        /// </summary>
        private void CopyItems(Rect bounds, bool cut)
        {
            List<ICommand> commands = new List<ICommand>();
            foreach (FrameworkElement item in SelectionManager.SelectedItems)
            {
                CopyItem(item, commands, bounds);
            }
            if (cut == true)
            {
                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Shifts the clone so its position is relative to the group's top-left corner. For
        /// example, an item at (120,40) with bounds at (100,20) lands at (20,20). A Line is placed
        /// by its endpoint coordinates, so its X1..Y2 are shifted instead of Canvas Left/Top.
        /// </summary>
        private void CopyItem(FrameworkElement item, List<ICommand> commands, Rect bounds)
        {
            FrameworkElement copyItem = CloneItem(item);
            mCopiedItems.Add(copyItem);

            Line copyLine = copyItem as Line;
            if (copyLine != null)
            {
                copyLine.X1 = copyLine.X1 - bounds.X;
                copyLine.X2 = copyLine.X2 - bounds.X;
                copyLine.Y1 = copyLine.Y1 - bounds.Y;
                copyLine.Y2 = copyLine.Y2 - bounds.Y;
            }
            else
            {
                Canvas.SetLeft(copyItem, Canvas.GetLeft(item) - bounds.X);
                Canvas.SetTop(copyItem, Canvas.GetTop(item) - bounds.Y);
            }
            mCopyItemsCanvas.Children.Add(copyItem);
            // Adds the delete command for the original item. The caller decides whether it runs.
            commands.Add(new DeleteItemCommand(CanvasManager, (SatmonPageEditor.Models.Alphanumeric.Page)MainWindow.Page, item));
        }

        /// <summary>
        /// Uses the selection's top-left corner as the reference point, so a later menu paste puts
        /// the group's top-left at the right-click point, before any clamping to the canvas.
        /// </summary>
        public void Cut()
        {
            if (SelectionManager.SelectedItems.Count >0 )
            { 
                mCopiedItems.Clear();
                mCopyItemsCanvas.Children.Clear();
                Rect bounds = SelectionManager.BoundingRect;
                mCopyMousePosition = bounds.TopLeft;
                SetupCopyItemsCanvas(bounds);
           
                CopyItems(bounds, true);
            }
        }

        /// <summary>
        /// Sets the reference point to the right-click position, so a later paste keeps the same
        /// offset between the cursor and the items.
        /// </summary>
        private void OnCutClick(object sender, RoutedEventArgs e)
        {
            if (mContextMenuItem != null)
            {
                mCopyMousePosition = mContextMenuMousePosition;
                mCopiedItems.Clear();
                mCopyItemsCanvas.Children.Clear();
                Rect bounds; 
 
                // When the clicked item belongs to the selection, the whole selection is cut and
                // the handler returns early.
                if (SelectionManager.SelectedItems.Contains(mContextMenuItem))
                {
                    bounds = SelectionManager.BoundingRect;
                    SetupCopyItemsCanvas(bounds);
                    CopyItems(bounds, true);
                    return;
                }

                // Otherwise only the clicked item is cut, with its own bounds as the group
                // rectangle. The steps repeat those of CopyItem, but here a single
                // DeleteItemCommand runs at once.
                bounds = SelectionManager.GetBounds(mContextMenuItem);
                SetupCopyItemsCanvas(bounds);

                FrameworkElement copyItem = CloneItem(mContextMenuItem);
                mCopiedItems.Add(copyItem);

                Line copyLine = copyItem as Line;
                if (copyLine != null)
                {
                    copyLine.X1 = copyLine.X1 - bounds.X;
                    copyLine.X2 = copyLine.X2 - bounds.X;
                    copyLine.Y1 = copyLine.Y1 - bounds.Y;
                    copyLine.Y2 = copyLine.Y2 - bounds.Y;
                }
                else
                {
                    Canvas.SetLeft(copyItem, Canvas.GetLeft(mContextMenuItem) - bounds.X);
                    Canvas.SetTop(copyItem, Canvas.GetTop(mContextMenuItem) - bounds.Y);
                }
                mCopyItemsCanvas.Children.Add(copyItem);
                Controller.Command = new DeleteItemCommand(CanvasManager, (SatmonPageEditor.Models.Alphanumeric.Page)MainWindow.Page, mContextMenuItem);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Builds a new view from a clone of the item's model, so pasted items share no model
        /// object with the source. Alphanumeric models get the current page's font name and size;
        /// Line models need no font. A null item throws ArgumentNullException, and a Tag of any
        /// other type throws ArgumentException.
        /// </summary>
        private FrameworkElement CloneItem(FrameworkElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException();
            }

            AlphaBase alpha = item.Tag as AlphaBase;
            if (alpha != null)
            {
                AlphaBase newAlpha = (AlphaBase)alpha.Clone();
                PageBase page = MainWindow.Page;
                return Controller.CreateView(newAlpha, new FontFamily(page.FontName), page.FontSize);
            }
            else if (item.Tag.GetType() == typeof(SatmonPageEditor.Models.Alphanumeric.Line))
            {
                // A Line is matched by the exact type of its Tag, so a subclass of the Line model
                // falls through to the exception.
                SatmonPageEditor.Models.Alphanumeric.Line line = (SatmonPageEditor.Models.Alphanumeric.Line)((SatmonPageEditor.Models.Alphanumeric.Line)item.Tag).Clone();
                PageBase page = MainWindow.Page;               
                return Controller.CreateView(line);
            }
            else
            {
                throw new ArgumentException("Unknown item type: " + item.GetType().ToString());
            }
        }

        /// <summary>
        /// Copies the selection with no deletes, and does nothing when the selection is empty.
        /// </summary>
        public void Copy()
        {
            if (SelectionManager.SelectedItems.Count > 0)
            {
                mCopiedItems.Clear();
                mCopyItemsCanvas.Children.Clear();

                Rect bounds = SelectionManager.BoundingRect;
                mCopyMousePosition = bounds.TopLeft;
                SetupCopyItemsCanvas(bounds);

                CopyItems(bounds, false);
            }
        }

        /// <summary>
        /// Same flow as OnCutClick without the delete. A selected target copies the whole
        /// selection; an unselected target copies only itself.
        /// </summary>
        private void OnCopyClick(object sender, RoutedEventArgs e)
        {

            if (mContextMenuItem != null)
            {

                mCopyMousePosition = mContextMenuMousePosition;
                mCopiedItems.Clear();
                mCopyItemsCanvas.Children.Clear();

                Rect bounds; 

                if(SelectionManager.SelectedItems.Contains(mContextMenuItem))
                {
                    bounds = SelectionManager.BoundingRect;
                    SetupCopyItemsCanvas(bounds);

                    CopyItems(bounds, false);
                    return;
                }

                bounds = SelectionManager.GetBounds(mContextMenuItem);
                SetupCopyItemsCanvas(bounds);

                FrameworkElement copyItem = CloneItem(mContextMenuItem);
                mCopiedItems.Add(copyItem);

                Line copyLine = copyItem as Line;
                if (copyLine != null)
                {
                    copyLine.X1 = copyLine.X1 - bounds.X;
                    copyLine.X2 = copyLine.X2 - bounds.X;
                    copyLine.Y1 = copyLine.Y1 - bounds.Y;
                    copyLine.Y2 = copyLine.Y2 - bounds.Y;
                }
                else
                {
                    Canvas.SetLeft(copyItem, Canvas.GetLeft(mContextMenuItem) - bounds.X);
                    Canvas.SetTop(copyItem, Canvas.GetTop(mContextMenuItem) - bounds.Y);
                }
                mCopyItemsCanvas.Children.Add(copyItem);
 
            }
        }

        /// <summary>
        /// Clones the clipboard again on every paste and never empties mCopyItemsCanvas, so the
        /// same copy can be pasted many times. The group is moved by the cursor's offset since the
        /// copy, kept inside the canvas, added through one MacroCommand, and left selected.
        /// </summary>
        private void OnPasteClick(object sender, RoutedEventArgs e)
        {
            // With no copied items there is nothing to paste.
            if (mCopiedItems.Count == 0)
            {
                return;
            }
            //First add the copied items to the paste canvas to allow the correct 
            //repositioning calculations to be done
            Rect rect = mCopiedItemsBoundingRect;

            // The paste canvas starts exactly where the copied group was, so the offset computed
            // below is relative to the original spot.
            Canvas.SetLeft(mPasteItemsCanvas, rect.X);
            Canvas.SetTop(mPasteItemsCanvas, rect.Y);
            mPasteItemsCanvas.Width = rect.Width;
            mPasteItemsCanvas.Height = Math.Max(0, rect.Height-1.0); //Subtract one pixel to make room for selection rectangle

            foreach (FrameworkElement item in mCopyItemsCanvas.Children)
            {
                // Each pasted view is cloned from the clipboard clone and given that clone's
                // relative position or line endpoints.
                FrameworkElement newItem = CloneItem(item);
                mPasteItemsCanvas.Children.Add(newItem);

                Line copiedLine = item as Line;
                Line pastedLine = newItem as Line;
                if (copiedLine != null && pastedLine != null)
                {
                    pastedLine.X1 = copiedLine.X1;
                    pastedLine.X2 = copiedLine.X2;
                    pastedLine.Y1 = copiedLine.Y1;
                    pastedLine.Y2 = copiedLine.Y2;
                }
                else
                {
                    Canvas.SetLeft(newItem, Canvas.GetLeft(item));
                    Canvas.SetTop(newItem, Canvas.GetTop(item));
                }
            }

			//Calculate intended positions of selected items paste
			double left = Canvas.GetLeft(mPasteItemsCanvas);
			double right = Canvas.GetRight(mPasteItemsCanvas);
			double top = Canvas.GetTop(mPasteItemsCanvas);
			double bottom = Canvas.GetBottom(mPasteItemsCanvas);

			bool leftOffset;
			// ResolveOffset decides, from the left/right and top/bottom values, whether the group
			// is positioned from the left or the right edge (and the top or the bottom edge). The
			// out flags record the choice for each axis.
			double calculatedLeft = CanvasUtils.ResolveOffset(
				left, right, out leftOffset);

			bool topOffset;
			double calculatedTop = CanvasUtils.ResolveOffset(
				top, bottom, out topOffset);

			mPasteItemsCanvas.ModifyLeftOffset = leftOffset;
			mPasteItemsCanvas.ModifyTopOffset = topOffset;
            double calculatedLeftOffset;

            // The cursor offset is added when measuring from the left or top, and subtracted when
            // measuring from the right or bottom, because moving right means a smaller distance
            // from the right edge. For example, copying at x=100 and pasting at x=160 moves the
            // group 60 pixels right either way.
            if (mPasteItemsCanvas.ModifyLeftOffset)
            {
                calculatedLeftOffset = calculatedLeft + (mContextMenuMousePosition.X - mCopyMousePosition.X);
            }
            else
            {
                calculatedLeftOffset = calculatedLeft - (mContextMenuMousePosition.X - mCopyMousePosition.X);
            }

            double calculatedTopOffset;
            if (mPasteItemsCanvas.ModifyTopOffset)
            {
                calculatedTopOffset = calculatedTop + (mContextMenuMousePosition.Y - mCopyMousePosition.Y);
            }
            else
            {
                calculatedTopOffset = calculatedTop - (mContextMenuMousePosition.Y - mCopyMousePosition.Y);
            }

            // The rectangle the group would take at the computed offsets is what gets checked
            // against the canvas size below.
            Rect elementRect = CanvasUtils.CalculateDragElementRect(
				mPasteItemsCanvas, calculatedLeftOffset, calculatedTopOffset);

			bool leftAdjust = elementRect.Left < 0;
			bool rightAdjust = elementRect.Right > ActualWidth;

			// A group that would stick out is pinned to the edge it crosses. With ActualWidth 800
			// and width 200, a left-measured group at 700 overflows to 900 and becomes 600. A
			// group left of 0 becomes 0, or ActualWidth minus the width when measured from the
			// right. A group wider than the canvas is pinned to the left edge.
			if (leftAdjust == true)
			{
                calculatedLeftOffset = (mPasteItemsCanvas.ModifyLeftOffset ? 0 : ActualWidth - elementRect.Width);    
			}
			else if (rightAdjust == true)
			{
				calculatedLeftOffset = (mPasteItemsCanvas.ModifyLeftOffset ?
					ActualWidth - elementRect.Width : 0);
			}

			// Same clamping on the vertical axis, using ActualHeight.
			bool topAdjust = elementRect.Top < 0;
			bool bottomAdjust = elementRect.Bottom > ActualHeight;

			if (topAdjust == true)
			{
                calculatedTopOffset = (mPasteItemsCanvas.ModifyTopOffset ? 0 : ActualHeight - elementRect.Height);    
			}
			else if (bottomAdjust == true)
			{
                calculatedTopOffset = (mPasteItemsCanvas.ModifyTopOffset ?
					ActualHeight - elementRect.Height : 0);    
			}

            // The final offsets go through CanvasManager.GetX/GetY before being applied to the
            // side chosen by ResolveOffset.
            if (mPasteItemsCanvas.ModifyLeftOffset)
            {
                CanvasManager.SetItemLeft(mPasteItemsCanvas, CanvasManager.GetX(calculatedLeftOffset));
            }
            else
            {
                CanvasManager.SetItemRight(mPasteItemsCanvas, CanvasManager.GetX(calculatedLeftOffset));
            }
            if (mPasteItemsCanvas.ModifyTopOffset)
            {
                CanvasManager.SetItemTop(mPasteItemsCanvas, CanvasManager.GetY(calculatedTopOffset));
            }
            else
            {
                CanvasManager.SetItemBottom(mPasteItemsCanvas, CanvasManager.GetY(calculatedTopOffset));
            }

            // The previous selection is dropped, so only the newly pasted items end up selected.
            SelectionManager.Clear();
            List<ICommand> commands = new List<ICommand>();

            foreach (FrameworkElement item in mPasteItemsCanvas.Children)
            {
                // Line endpoints are turned into page coordinates by adding the paste canvas's
                // position. The line then gets its own model through CreateLineModel.
                Line line = item as Line;
                if(line != null)
                {
                    line.X1 += Canvas.GetLeft(mPasteItemsCanvas);
                    line.X2 += Canvas.GetLeft(mPasteItemsCanvas);
                    line.Y1 += Canvas.GetTop(mPasteItemsCanvas);
                    line.Y2 += Canvas.GetTop(mPasteItemsCanvas);
                    commands.Add(CreateLineModel(line));
                }
                else
                {
                    // Other views are added at their relative position plus the paste canvas's
                    // position, which gives page coordinates.
                    ICommand command = new AddItemCommand(
                        CanvasManager, (SatmonPageEditor.Models.Alphanumeric.Page)MainWindow.Page, item,
                        Canvas.GetLeft(item) + Canvas.GetLeft(mPasteItemsCanvas),
                        Canvas.GetTop(item) + Canvas.GetTop(mPasteItemsCanvas));
                    commands.Add(command);
                }
                SelectionManager.AddItem(item);
            }
             
            // Detaches the pasted views before the commands run, because a WPF element can have
            // only one parent panel.
            mPasteItemsCanvas.Children.Clear();
            
            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();
        }
        
        #region Drag & drop

        private void OnDragOver(object sender, DragEventArgs args)
        {
        }

        /// <summary>
        /// Marked handled first, so the drop ends here even when nothing is added. With no page
        /// open, the drop is ignored.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs args)
        {
            args.Handled = true;
            
            if (MainWindow.Page == null) return;

            // Only a non-empty List<string> payload is acted on. Each string is a parameter name,
            // or the special value "text".
            List<string> missionParameters = args.Data.GetData(typeof(List<string>)) as List<string>;
            if(missionParameters != null && missionParameters.Count>0)
            {
                SelectionManager.Clear();
                Point mousePosition = MouseUtilities.GetMousePosition(this);

                // When the dropped rows would run past the bottom, rowOffset starts negative so
                // the rows move up. For example, Height 400, drop at y=380, GridHeight 20 and 3
                // items gives 400-(380+40) = -20, then (int)(-20/20)-1 = -2. An unset Height (NaN)
                // fails the comparison and leaves 0.
                double availableSpace = Height - (mousePosition.Y + (CanvasManager.GridHeight * (missionParameters.Count-1)));
                int rowOffset = availableSpace<0 ? (int)(availableSpace / CanvasManager.GridHeight) - 1 : 0;

                // Each dropped name becomes one row through its own AddElements call, and
                // rowOffset grows by one per name, so rows stack downwards.
                foreach (string missionParameter in missionParameters)
                {
                    // The name "text", in any letter case, makes a plain fixed-text element
                    // holding that string.
                    if (missionParameter.ToLower() == "text")
                    {
                        FixedAlpha text = new FixedAlpha(missionParameter);
                        AddElements(mousePosition, rowOffset, new AlphaBase[] { text });
                    }
                    else
                    {
                        string mnemonic = MainWindow.Database.GetMnemonic(missionParameter);

                        // The value element: a StateIndicator for the two state-indicator modes,
                        // and an OutputAlpha for the other modes that show the value. Both are
                        // keyed by the mnemonic from the database.
                        OutputAlpha outputAlpha = null;
                        switch(MainWindow.InsertParamMode)
                        {
                            case InsertParamMode.Parameter:
                            case InsertParamMode.ParameterNameParameter:
                            case InsertParamMode.ParameterNameDescriptionParameter:
                            case InsertParamMode.ParameterNameDescriptionParameterUnit:
                            case InsertParamMode.ParameterNameDescriptionUnitParameter:
                            case InsertParamMode.ParameterNameParameterUnitDescription:
                                outputAlpha = new OutputAlpha(MainWindow.Database.GetMnemonic(missionParameter));
                                break;
                            case InsertParamMode.StateIndicator:
                            case InsertParamMode.ParameterNameStateIndicator:
                                outputAlpha = new StateIndicator(MainWindow.Database.GetMnemonic(missionParameter));
                                break;
                        }

                        // The name label is either a static element that reads the name from the
                        // database at run time (the "!name" suffix) or fixed text with the dropped
                        // name. Either way it takes the configured text color.
                        AlphaBase nameAlpha = null;
                        switch (MainWindow.InsertParamMode)
                        {
                            case InsertParamMode.ParameterName:
                            case InsertParamMode.ParameterNameParameter:
                            case InsertParamMode.ParameterNameDescriptionParameter:
                            case InsertParamMode.ParameterNameDescriptionParameterUnit:
                            case InsertParamMode.ParameterNameDescriptionUnitParameter:
                            case InsertParamMode.ParameterNameParameterUnitDescription:
                            case InsertParamMode.ParameterNameStateIndicator:
                                if (Config.Instance.UseStaticParameterProperties == true)
                                {
                                    nameAlpha = new StaticAlpha(mnemonic + "!name");
                                }
                                else
                                {
                                    nameAlpha = new FixedAlpha(missionParameter);
                                }
                                nameAlpha.ForeColor = mConfig.ANDTextColor;
                                break;
                        }
                          
                        // The description element is created only when the database has a
                        // description, or when the mode shows the description alone. A null
                        // description counts as empty.
                        AlphaBase descriptionAlpha = null;
                        switch (MainWindow.InsertParamMode)
                        {
                            case InsertParamMode.Description:
                            case InsertParamMode.ParameterNameDescriptionParameter:
                            case InsertParamMode.ParameterNameDescriptionParameterUnit:
                            case InsertParamMode.ParameterNameDescriptionUnitParameter:
                            case InsertParamMode.ParameterNameParameterUnitDescription:
                                string description = MainWindow.Database.GetParamDef(MainWindow.Database.GetMnemonic(missionParameter))._1.Description;
                                if (description == null)
                                {
                                    description = String.Empty;
                                }
                                if (description != String.Empty || MainWindow.InsertParamMode == InsertParamMode.Description)
                                {
                                    if (Config.Instance.UseStaticParameterProperties == true)
                                    {
                                        descriptionAlpha = new StaticAlpha(mnemonic + "!description");
                                    }
                                    else
                                    {
                                        // In description-only mode a fixed placeholder text is
                                        // shown when the database has none. In combined modes an
                                        // empty description is simply left out.
                                        if (description == String.Empty && MainWindow.InsertParamMode == InsertParamMode.Description)
                                        {
                                            description = "no description defined";
                                        }
                                        descriptionAlpha = new FixedAlpha(description);
                                    }
                                    descriptionAlpha.ForeColor = mConfig.ANDDescriptionColor;
                                }
                                break;
                        }

                        // Built the same way as the description. Unit elements use the description
                        // color.
                        AlphaBase unitAlpha = null;
                        switch (MainWindow.InsertParamMode)
                        {
                            case InsertParamMode.Unit:
                            case InsertParamMode.ParameterNameDescriptionParameterUnit:
                            case InsertParamMode.ParameterNameDescriptionUnitParameter:
                            case InsertParamMode.ParameterNameParameterUnitDescription:
                                string unit = MainWindow.Database.GetParamDef(MainWindow.Database.GetMnemonic(missionParameter))._1.Unit;
                                if (unit == null)
                                {
                                    unit = String.Empty;
                                }
                                if (unit != String.Empty || MainWindow.InsertParamMode == InsertParamMode.Unit)
                                {
                                    if (Config.Instance.UseStaticParameterProperties == true)
                                    {
                                        // The unit suffix differs by build: "!units" for the
                                        // Daltevan build and "!unit" otherwise.
                                        if (CoreLib.IsDaltevanBuild)
                                        {
                                            unitAlpha = new StaticAlpha(mnemonic + "!units");
                                        }
                                        else
                                        {
                                            unitAlpha = new StaticAlpha(mnemonic + "!unit");
                                        }
                                    }
                                    else
                                    {
                                        if (unit == String.Empty && MainWindow.InsertParamMode == InsertParamMode.Unit)
                                        {
                                            unit = "no units defined";
                                        }
                                        unitAlpha = new FixedAlpha(unit);
                                    }
                                    unitAlpha.ForeColor = mConfig.ANDDescriptionColor;
                                }
                                break;
                        }

                        // Puts the elements in left-to-right order for the chosen mode. In
                        // combined modes a missing description or unit is skipped, so the elements
                        // after it move left.
                        List<AlphaBase> alphaBaseList = new List<AlphaBase>(4);

                        switch (MainWindow.InsertParamMode)
                        {
                            case InsertParamMode.ParameterName:
                                alphaBaseList.Add(nameAlpha);
                                break;
                            case InsertParamMode.Parameter:
                            case InsertParamMode.StateIndicator:
                                alphaBaseList.Add(outputAlpha);
                                break;
                            case InsertParamMode.Description:
                                alphaBaseList.Add(descriptionAlpha);
                                break;
                            case InsertParamMode.Unit:
                                alphaBaseList.Add(unitAlpha);
                                break;
                            case InsertParamMode.ParameterNameParameter:
                            case InsertParamMode.ParameterNameStateIndicator:
                                alphaBaseList.Add(nameAlpha);
                                alphaBaseList.Add(outputAlpha);
                                break;
                            case InsertParamMode.ParameterNameDescriptionParameter:
                                alphaBaseList.Add(nameAlpha);
                                if (descriptionAlpha != null)
                                {
                                    alphaBaseList.Add(descriptionAlpha); 
                                }
                                alphaBaseList.Add(outputAlpha);
                                break;

                            case InsertParamMode.ParameterNameDescriptionParameterUnit:
                                alphaBaseList.Add(nameAlpha);
                                if (descriptionAlpha != null)
                                {
                                    alphaBaseList.Add(descriptionAlpha);
                                }
                                alphaBaseList.Add(outputAlpha);
                                if (unitAlpha != null)
                                {
                                    alphaBaseList.Add(unitAlpha);
                                }
                                break;

                            case InsertParamMode.ParameterNameDescriptionUnitParameter:
                                alphaBaseList.Add(nameAlpha);
                                if (descriptionAlpha != null)
                                {
                                    alphaBaseList.Add(descriptionAlpha);
                                }
                                if (unitAlpha != null)
                                {
                                    alphaBaseList.Add(unitAlpha);
                                }
                                alphaBaseList.Add(outputAlpha);
                                break;

                            case InsertParamMode.ParameterNameParameterUnitDescription:
                                alphaBaseList.Add(nameAlpha);
                                alphaBaseList.Add(outputAlpha);
                                if (unitAlpha != null)
                                {
                                    alphaBaseList.Add(unitAlpha);
                                }
                                if (descriptionAlpha != null)
                                {
                                    alphaBaseList.Add(descriptionAlpha);
                                }
                                break;

                        }

                        AddElements(mousePosition, rowOffset, alphaBaseList.ToArray());
                    }
                    rowOffset++;
                }
            }
        }


        /// <summary>
        /// Lays out one row of elements from the start point CanvasUtils finds for this drop
        /// position and row. It adds them as one MacroCommand and selects each.
        /// </summary>
        private void AddElements(Point mousePosition, int rowOffset, params AlphaBase[] elements)
        {
            PageBase page = MainWindow.Page;
            List<ICommand> commands = new List<ICommand>();
            Point position = CanvasUtils.CalculateDroppedItemsPosition(CanvasManager, mousePosition, rowOffset, elements);

            foreach (AlphaBase alpha in elements)
            {
                FrameworkElement item = Controller.CreateView(alpha, new FontFamily(page.FontName), page.FontSize);
                commands.Add(new AddItemCommand(CanvasManager, (SatmonPageEditor.Models.Alphanumeric.Page)page, item, position.X, position.Y));
                SelectionManager.AddItem(item);
                // Each next element starts one grid cell after the end of the previous one. For
                // example, an element of Length 8 with GridWidth 10 moves X by 90.
                position.X += (alpha.Length + 1) * CanvasManager.GridWidth;
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();
        }
        #endregion

        /// <summary>
        /// Restores the items marked by the previous check, then marks in red every view whose
        /// OutputAlpha model is in the new invalid list.
        /// </summary>
        public void OnCheckPageForInvalidItems(object sender, CheckPageEventArgs args)
        {
            foreach (FrameworkElement item in mInvalidItems)
            {
                ContentControl control = item as ContentControl;
                // Setting Background directly replaced its binding, so the binding to the model's
                // BackColor is made again. An item is left alone if another highlight has since
                // recolored it away from red.
                if (control != null && control.Background == Brushes.Red)
                {
                    DataBindingUtils.CreateBinding(control.Tag, AlphaBase.BackColorProperty, control, Control.BackgroundProperty, ConverterFactory.GetStringToBrushConverter());
                }
            }
            mInvalidItems.Clear();

            foreach (FrameworkElement item in Children)
            {
                var outputAlpha = item.Tag as OutputAlpha;
                if (outputAlpha != null)
                {
                    foreach (ModelBase modelBase in args.InvalidItems)
                    {
                        // Matches with ==, which compares the view's model with each reported
                        // model.
                        if (modelBase is OutputAlpha && outputAlpha == modelBase)
                        {
                            (item as ContentControl).Background = Brushes.Red;
                            mInvalidItems.Add(item as ContentControl);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same reset-and-mark cycle as the invalid check, but in purple, and for any AlphaBase
        /// model listed in the event's InvalidItems.
        /// </summary>
        public void OnCheckPageForOverlappingItems(object sender, CheckPageEventArgs args)
        {
            foreach (FrameworkElement item in mOverlappingItems)
            {
                ContentControl control = item as ContentControl;
                // Rebinds only items still purple, so an item since recolored red by the invalid
                // check keeps that color.
                if (control != null && control.Background == Brushes.Purple)
                {
                    DataBindingUtils.CreateBinding(control.Tag, AlphaBase.BackColorProperty, control, Control.BackgroundProperty, ConverterFactory.GetStringToBrushConverter());
                }
            }
            mOverlappingItems.Clear();

            foreach (FrameworkElement item in Children)
            {
                AlphaBase alphaBase = item.Tag as AlphaBase;
                if (alphaBase != null)
                {
                    foreach (ModelBase modelBase in args.InvalidItems)
                    {
                        if (modelBase is AlphaBase && alphaBase == modelBase)
                        {
                            (item as ContentControl).Background = Brushes.Purple;
                            mOverlappingItems.Add(item as ContentControl);
                        }
                    }
                }
            }
        }
         
        /// <summary>
        /// Gives a pasted line view a new Line model in grid units, bound back to the view, and
        /// returns its add command. Color and thickness carry over from the line's old model, when
        /// it has one.
        /// </summary>
        private ICommand CreateLineModel(Line line)
        {
            Canvas.SetLeft(line, line.X1);
            Canvas.SetTop(line, line.Y1);
            
            SatmonPageEditor.Models.Alphanumeric.Line lineModel = new SatmonPageEditor.Models.Alphanumeric.Line();
            // Pixel coordinates are divided by the grid size. For example, X1=150 with GridWidth
            // 10 becomes 15 in the model.
            lineModel.X1 = line.X1 / CanvasManager.GridWidth;
            lineModel.Y1 = line.Y1 / CanvasManager.GridHeight;
            lineModel.X2 = line.X2 / CanvasManager.GridWidth;
            lineModel.Y2 = line.Y2 / CanvasManager.GridHeight;

            SatmonPageEditor.Models.Alphanumeric.Line copiedLine = line.Tag as SatmonPageEditor.Models.Alphanumeric.Line;
            if (copiedLine != null)
            {
                lineModel.Color = copiedLine.Color;
                lineModel.Thickness = copiedLine.Thickness;
            }
            // The new model replaces the cloned one as the view's Tag, so the view now reflects
            // the bound model.
            line.Tag = lineModel;

            // The bindings run through scale converters built from the grid width and height,
            // linking the model's grid-unit values to the view's pixel endpoints.
            var gridWidthConverter = new ScaleConverter(CanvasManager.GridWidth);
            var gridHeightConverter = new ScaleConverter(CanvasManager.GridHeight);
            var stringToBrushConverter = ConverterFactory.GetStringToBrushConverter();
            DataBindingUtils.CreateBinding(lineModel, SatmonPageEditor.Models.Alphanumeric.Line.X1Property, line, Line.X1Property, gridWidthConverter);
            DataBindingUtils.CreateBinding(lineModel, SatmonPageEditor.Models.Alphanumeric.Line.Y1Property, line, Line.Y1Property, gridHeightConverter);
            DataBindingUtils.CreateBinding(lineModel, SatmonPageEditor.Models.Alphanumeric.Line.X2Property, line, Line.X2Property, gridWidthConverter);
            DataBindingUtils.CreateBinding(lineModel, SatmonPageEditor.Models.Alphanumeric.Line.Y2Property, line, Line.Y2Property, gridHeightConverter);
            DataBindingUtils.CreateBinding(lineModel, SatmonPageEditor.Models.Alphanumeric.Line.ThicknessProperty, line, Shape.StrokeThicknessProperty);
            DataBindingUtils.CreateBinding(lineModel, SatmonPageEditor.Models.Alphanumeric.Line.ColorProperty, line, Shape.StrokeProperty, stringToBrushConverter);

            SelectionManager.AddItem(line);

            PageBase page = MainWindow.Page;
            // The command is given position 0,0 because the line's endpoints already hold absolute
            // page coordinates.
            return new AddItemCommand(CanvasManager, (SatmonPageEditor.Models.Alphanumeric.Page)page, line, 0, 0);
        }

    }
}
