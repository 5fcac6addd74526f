/*
 * Selects, moves and Ctrl-clones labels and lines on the alphanumeric drag canvas, working as one
 * mouse gesture split over three handlers. A press either selects the item under the cursor (Move
 * mode) or starts a rubber-band rectangle (Select mode, entered by Shift or by pressing on empty
 * space). On the first real move in Move mode, the selected items, or clones of them when Ctrl is
 * held, are placed inside one temporary DragItemsCanvas set at the selection's bounding rectangle,
 * and that canvas follows the cursor, kept inside the canvas edges. The release removes the
 * temporary canvas and turns the drag into move or add commands run as one MacroCommand, or adds
 * the items the rubber band touches to the selection. The handlers share the mode, item status and
 * press position, and every release sets the mode back to Move.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using SatmonPageEditor.Commands;
using SatmonPageEditor.Commands.Alphanumeric;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views.Alphanumeric;

namespace SatmonPageEditor.Tools.Alphanumeric
{
	public class MoveSelectTool : AlphanumericToolBase
	{
		/// <summary>
		/// The tool's widget is a vertical stack of the view manager's five property panels, all
		/// collapsed at first.
		/// </summary>
		public MoveSelectTool(string name,
			string description,
			string id,
			ViewManager viewManager) :
			base(name, description, id, viewManager)
		{
            // just hide them, since they're loaded later
            CollapsePropertyPanels();

			// The panels are taken from the view manager, not created here, so the tool shows and
			// hides the same panel objects.
			StackPanel fields = new StackPanel();

			fields.Children.Add(mViewManager.FixedAlphaProperties);
            fields.Children.Add(mViewManager.StaticAlphaProperties);
            fields.Children.Add(mViewManager.OutputAlphaProperties);
            fields.Children.Add(mViewManager.GraphicalLineProperties);
            fields.Children.Add(mViewManager.StateIndicatorProperties);

			mWidget = fields;
		}

        /// <summary>
        /// Hides all five property panels; the press handler also calls it when a click on empty
        /// space clears the selection.
        /// </summary>
        private void CollapsePropertyPanels()
        {
            mViewManager.FixedAlphaProperties.Visibility = Visibility.Collapsed;
            mViewManager.StaticAlphaProperties.Visibility = Visibility.Collapsed;
            mViewManager.OutputAlphaProperties.Visibility = Visibility.Collapsed;
            mViewManager.GraphicalLineProperties.Visibility = Visibility.Collapsed;
            mViewManager.StateIndicatorProperties.Visibility = Visibility.Collapsed;
        }

		#region private members

		/// <summary>
		/// Filled lazily by the MainWindow property from the application's main window.
		/// </summary>
		private MainWindow mMainWindow;

		/// <summary>
		/// Move or Select for the current gesture; Shift or a press on empty space makes it Select,
		/// and every release resets it to Move.
		/// </summary>
		private CanvasMode mCanvasMode;
		/// <summary>
		/// Press position in DragCanvas coordinates, the origin for the jitter check, the drag
		/// offsets and the rubber band.
		/// </summary>
		private Point mOrigMousePositon;
		/// <summary>
		/// Set by the press in either mode; the move and release handlers ignore the gesture while
		/// it is false.
		/// </summary>
		private bool mIsDragInProgress;
		/// <summary>
		/// Selected after a press on an item, Moving or Cloning once the first real move decides,
		/// and Selected again after the drop.
		/// </summary>
		private ItemsStatus mItemsStatus;
		/// <summary>
		/// One container reused by every drag: it is added to DragCanvas when the drag starts and
		/// removed on release.
		/// </summary>
		private DragItemsCanvas mDragItemsCanvas = new DragItemsCanvas();
		/// <summary>
		/// Turned off when the pressed item is a Shapes.Line, so a drag that starts on a line moves
		/// the whole group without snapping.
		/// </summary>
		private bool mSnapToGrid = true;
		/// <summary>
		/// Starting left-or-right and top-or-bottom offsets of the drag container, from
		/// DetermineOffsetsToModify, to which cursor movement is added.
		/// </summary>
		private double mOrigHorizOffset;
		private double mOrigVertOffset;
		/// <summary>
		/// Backing field of ElementBeingDragged, which moves the mouse capture along with it.
		/// </summary>
		private DragItemsCanvas mElementBeingDragged;
		#endregion

		#region properties

		public MainWindow MainWindow
		{
			get
			{
				if (mMainWindow == null)
					mMainWindow = (MainWindow)Application.Current.MainWindow;
				return mMainWindow;
			}
		}
		private Views.Alphanumeric.DragCanvas DragCanvas
		{
			get
			{
				return mViewManager.DragCanvas;
			}
		}

		private ANDController Controller
		{
			get
			{
				return ANDController.Instance;
			}
		}

		private SelectionManager SelectionManager
		{
			get
			{
				return mViewManager.SelectionManager;
			}
		}

		private CanvasManager CanvasManager
		{
			get
			{
				return mViewManager.CanvasManager;
			}
		}

		public DragItemsCanvas ElementBeingDragged
		{
			get
			{
				return mElementBeingDragged;
			}
			// The current one releases mouse capture before the new one captures it, so a drag
			// that leaves the canvas keeps its events; null ends the capture.
			protected set
			{
				if (mElementBeingDragged != null)
				{
					mElementBeingDragged.ReleaseMouseCapture();
				}
				mElementBeingDragged = value;
				if (mElementBeingDragged != null)
				{
					mElementBeingDragged.CaptureMouse();
				}
			}
		}
		#endregion

		#region Public instance methods

		public override void Begin()
		{
			base.Begin();
		}

		public override void End()
		{
			base.End();
		}
		#endregion

		#region Protected instance methods

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			// LeftMouseButtonDown blocks a second press from restarting the gesture until the
			// release clears it.
			DragCanvas.Focus();

			if (DragCanvas.AdornerLayer != null)
				DragCanvas.AdornerLayer.Visibility = Visibility.Visible;
			if (DragCanvas.LeftMouseButtonDown == false)
			{
				DragCanvas.LeftMouseButtonDown = true;

				// Shift always starts a rubber band, even over an item.
				if ((Keyboard.IsKeyDown(Key.LeftShift) == true) ||
					(Keyboard.IsKeyDown(Key.RightShift) == true))
					mCanvasMode = CanvasMode.Select;
				FrameworkElement canvasItem;
				canvasItem = CanvasUtils.FindCanvasChild(mViewManager.DragCanvas, e.Source as DependencyObject) as FrameworkElement;
				// Empty space: without Ctrl the old selection is dropped, with Ctrl it is kept so
				// the rubber band adds to it.
				if (canvasItem == null)
				{
					if ((Keyboard.IsKeyDown(Key.LeftCtrl) == false) &&
						(Keyboard.IsKeyDown(Key.RightCtrl) == false))
					{
						// clear the current selections. . .
						SelectionManager.Clear();
						CollapsePropertyPanels();
					}
					mCanvasMode = CanvasMode.Select;
				}

				mOrigMousePositon = e.GetPosition(mViewManager.DragCanvas);
				mIsDragInProgress = false;
				// A press on empty space has already switched to Select above, so here the press
				// is on an item.
				if (mCanvasMode == CanvasMode.Move)
				{
					if ((Keyboard.IsKeyDown(Key.LeftCtrl) == true) ||
						(Keyboard.IsKeyDown(Key.RightCtrl) == true))
					{
						// Ctrl adds the item to the current selection.
						SelectionManager.AddItem(canvasItem);
					}
					else
					{
						// Pressing an item that is already selected keeps the group, so the whole
						// selection can be dragged; any other item replaces the selection.
						if (SelectionManager.SelectedItems.Contains(canvasItem) == false)
						{
							// clear the current selections. . .
							SelectionManager.Clear();
						}

						SelectionManager.AddItem(canvasItem);
					}
					mItemsStatus = ItemsStatus.Selected;
					// Snapping follows only the item under the cursor.
					mSnapToGrid = !(canvasItem is System.Windows.Shapes.Line);
				}
				else if (mCanvasMode == CanvasMode.Select)
				{
					// The canvas takes the capture so the rubber band keeps tracking when the
					// cursor leaves it.
					DragCanvas.CaptureMouse();

					DragCanvas.Selection.Visibility = Visibility.Visible;

					SetDragRectangleOpacity();
					// At the press point the rectangle has zero width and height.
					SetDragRectangle(e);
				}

				e.Handled = true;
				mIsDragInProgress = true;
			}
		}

		/// <summary>
		/// Returns true while the cursor is less than 2 px from the press, meaning the move is
		/// ignored. Press (10,10), cursor (11,11): distance about 1.41, true; cursor (12,12): about
		/// 2.83, false.
		/// </summary>
		private bool CheckMouseMoved(Point cursorLocation)
		{
			//if no actual movement, exit. . .
			Point point = new Point(mOrigMousePositon.X - cursorLocation.X,
									 mOrigMousePositon.Y - cursorLocation.Y);
            return (Math.Sqrt(point.X * point.X + point.Y * point.Y)) < 2;
		}

		/// <summary>
		/// Puts the container's top-left corner at the bounding rectangle's top-left corner and
		/// adds it to the canvas; the release removes it again.
		/// </summary>
		private void SetupDragItemsCanvas(Rect boundingRect)
		{
			// want to place the top/left corner of the drag item canvas
			// at x,y of the top/left of the bounding rect
			Canvas.SetLeft(mDragItemsCanvas, boundingRect.X);
			Canvas.SetTop(mDragItemsCanvas, boundingRect.Y);
			mDragItemsCanvas.Width = boundingRect.Width;
			// Height is one pixel less than the bounding rect, and not below zero (a lone horizontal line).
			mDragItemsCanvas.Height = Math.Max(0, boundingRect.Height - 1);

			DragCanvas.Children.Add(mDragItemsCanvas);
		}

		/// <summary>
		/// Builds a new view from a clone of the item's Tag model: AlphaBase items use the page's
		/// font name and size, Line models use their own view. Any other Tag throws
		/// ArgumentException.
		/// </summary>
		private FrameworkElement CloneItem(FrameworkElement item)
		{
			if (item == null)
				throw new ArgumentNullException();

			if (item.Tag is AlphaBase)
			{
				AlphaBase alpha = (AlphaBase)(((AlphaBase)item.Tag).Clone());
				// clone a fake item by creating. . .
				PageBase page = MainWindow.Page;

                return Controller.CreateView(alpha,
					new FontFamily(page.FontName), page.FontSize);
			}
			else
			if (item.Tag.GetType() == typeof(Models.Alphanumeric.Line))
			{
				Models.Alphanumeric.Line line = (Models.Alphanumeric.Line)(((Models.Alphanumeric.Line)item.Tag).Clone());
				PageBase page = MainWindow.Page;

                return Controller.CreateView(line);
			}
			else
				throw new ArgumentException("Unknown item type: " + item.GetType().ToString());
		}

		/// <summary>
		/// CanvasUtils.ResolveOffset returns one offset per axis and reports whether it is the
		/// left/top one; the flags tell EnsureItemsInsideEdgesOfCanvas which edge to move.
		/// </summary>
		private void DetermineOffsetsToModify()
		{
			double left = Canvas.GetLeft(mDragItemsCanvas);
			double right = Canvas.GetRight(mDragItemsCanvas);
			bool useLeft;
			mOrigHorizOffset = CanvasUtils.ResolveOffset(left, right,
				out useLeft);

			double top = Canvas.GetTop(mDragItemsCanvas);
			double bottom = Canvas.GetBottom(mDragItemsCanvas);
			bool useTop;
			mOrigVertOffset = CanvasUtils.ResolveOffset(top, bottom,
				out useTop);

			mDragItemsCanvas.ModifyLeftOffset = useLeft;
			mDragItemsCanvas.ModifyTopOffset = useTop;
		}

		/// <summary>
		/// With removeOriginals the selected elements themselves leave the canvas manager and go
		/// into the container; without it clones go in and the originals stay. Positions become
		/// relative to the bounding rectangle: an item at Left 120 with rectangle X 100 ends at
		/// Left 20.
		/// </summary>
		private void AddItemsToDragItemsCanvas(Rect boundingRect, bool removeOriginals)
		{
			CanvasManager canvasMgr = mViewManager.CanvasManager;

			foreach (FrameworkElement elem in SelectionManager.SelectedItems)
			{
				FrameworkElement cloneElem = elem; // need at least a reference

				if (removeOriginals == true)
				{
					canvasMgr.RemoveItem(cloneElem);
				}
				else
				{
					cloneElem = CloneItem(elem);
				}

				// Lines are placed by their endpoints, so they are shifted instead of given
				// Left/Top.
				if (cloneElem is System.Windows.Shapes.Line)
				{
					((System.Windows.Shapes.Line)cloneElem).X1 -= boundingRect.X;
					((System.Windows.Shapes.Line)cloneElem).X2 -= boundingRect.X;
					((System.Windows.Shapes.Line)cloneElem).Y1 -= boundingRect.Y;
					((System.Windows.Shapes.Line)cloneElem).Y2 -= boundingRect.Y;
				}
				else
				{
                    // The original element's position is read, so a clone lands where its source
                    // sits.
                    Canvas.SetLeft(cloneElem, Canvas.GetLeft(elem) - boundingRect.X);
                    Canvas.SetTop(cloneElem, Canvas.GetTop(elem) - boundingRect.Y);
                }

                mDragItemsCanvas.Children.Add(cloneElem);
			}
		}

		/// <summary>
		/// Moves the container by the cursor's travel since the press, clamps it inside DragCanvas,
		/// then snaps unless snapping is off.
		/// </summary>
		private void EnsureItemsInsideEdgesOfCanvas(Point cursorLocation)
		{
			CanvasManager canvasMgr = mViewManager.CanvasManager;

			double offsetX;
			// A left offset grows as the cursor goes right; a right offset shrinks. Original left
			// 100, press x 50, cursor x 80: offsetX is 130.
			if (mDragItemsCanvas.ModifyLeftOffset)
				offsetX = mOrigHorizOffset + (cursorLocation.X - mOrigMousePositon.X);
			else
				offsetX = mOrigHorizOffset - (cursorLocation.X - mOrigMousePositon.X);

			double offsetY;
			if (mDragItemsCanvas.ModifyTopOffset)
				offsetY = mOrigVertOffset + (cursorLocation.Y - mOrigMousePositon.Y);
			else
				offsetY = mOrigVertOffset - (cursorLocation.Y - mOrigMousePositon.Y);

			Rect dragRect = CanvasUtils.CalculateDragElementRect(
				mDragItemsCanvas, offsetX, offsetY);

			// Clamping comes before snapping, so the snapped value may differ slightly from the
			// clamped one.
			bool isXOutsideLeft = dragRect.Left < 0;
			bool isXOutsideRight = dragRect.Right > DragCanvas.ActualWidth;
			if (isXOutsideLeft == true)
			{
				// Past the left edge the container is pinned at x 0, written as a left offset of 0
				// or as a right offset of canvas width minus its own width.
				offsetX = mDragItemsCanvas.ModifyLeftOffset ? 0 : (DragCanvas.ActualWidth - dragRect.Width);
			}
			else if (isXOutsideRight == true)
			{
				offsetX = mDragItemsCanvas.ModifyLeftOffset ? (DragCanvas.ActualWidth - dragRect.Width) : 0;
			}

			bool isYOutsideTop = dragRect.Top < 0;
			bool isYOutsideBottom = dragRect.Bottom > DragCanvas.ActualHeight;
			if (isYOutsideTop == true)
			{
				offsetY = mDragItemsCanvas.ModifyTopOffset ? 0 : (DragCanvas.ActualHeight - dragRect.Height);
			}
			else if (isYOutsideBottom == true)
			{
				offsetY = mDragItemsCanvas.ModifyTopOffset ? (DragCanvas.ActualHeight - dragRect.Height) : 0;
			}

			// The computed offset goes to the same edge that DetermineOffsetsToModify chose.
			if (mDragItemsCanvas.ModifyLeftOffset == true)
			{
				canvasMgr.SetItemLeft(mDragItemsCanvas,
					(mSnapToGrid == true) ? CanvasManager.GetX(offsetX) : offsetX);
			}
			else
			{
				canvasMgr.SetItemRight(mDragItemsCanvas,
					(mSnapToGrid == true) ? CanvasManager.GetX(offsetX) : offsetX);
			}

			if (mDragItemsCanvas.ModifyTopOffset == true)
			{
				canvasMgr.SetItemTop(mDragItemsCanvas,
					(mSnapToGrid == true) ? CanvasManager.GetY(offsetY) : offsetY);
			}
			else
			{
				canvasMgr.SetItemBottom(mDragItemsCanvas,
					(mSnapToGrid == true) ? CanvasManager.GetY(offsetY) : offsetY);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			CanvasManager canvasMgr = mViewManager.CanvasManager;

			// Adorners stay hidden while the button is down and come back on release.
			if ((DragCanvas.AdornerLayer != null) &&
				(DragCanvas.LeftMouseButtonDown == true))
				DragCanvas.AdornerLayer.Visibility = Visibility.Hidden;

			if (mCanvasMode == CanvasMode.Move)
			{
				// Plain hovering without a press does nothing in Move mode.
				if ((mDragItemsCanvas == null) ||
					(mIsDragInProgress == false))
					return;

				Point cursorLocation = e.GetPosition(DragCanvas);

				if (CheckMouseMoved(cursorLocation) == true)
					return;

				// Only the first real move after a press sets up the drag; the status change stops
				// it running again.
				if (mItemsStatus == ItemsStatus.Selected)
				{
					// Ctrl held at this moment, not at the press, decides between cloning and
					// moving.
					if ((Keyboard.IsKeyDown(Key.LeftCtrl) == true) ||
						(Keyboard.IsKeyDown(Key.RightCtrl) == true))
					{
						//Cloning. . .
						this.mItemsStatus = ItemsStatus.Cloning;
						Rect boundingRect = SelectionManager.BoundingRect;

						SetupDragItemsCanvas(boundingRect);
						AddItemsToDragItemsCanvas(boundingRect, false);
						DetermineOffsetsToModify();
						ElementBeingDragged = mDragItemsCanvas;
					}
					else
					{
						// Move. . .
						mItemsStatus = ItemsStatus.Moving;

						Rect boundingRect = SelectionManager.BoundingRect;

						SetupDragItemsCanvas(boundingRect);
						AddItemsToDragItemsCanvas(boundingRect, true);
						DetermineOffsetsToModify();

						ElementBeingDragged = mDragItemsCanvas;
					}
				}

				// Every move after setup repositions the container.
				EnsureItemsInsideEdgesOfCanvas(cursorLocation);
			}
			else if ((mCanvasMode == CanvasMode.Select) && (mIsDragInProgress == true))
			{
				SetDragRectangle(e);
			}

			e.Handled = true;
		}

		protected override void OnMouseLeftMouseButtonUp(MouseButtonEventArgs e)
		{
			if (DragCanvas.AdornerLayer != null)
				DragCanvas.AdornerLayer.Visibility = Visibility.Visible;

			// Taken off the canvas first; MoveItems puts its children back on DragCanvas and
			// CloneItems hands them to commands.
			if (DragCanvas.Children.Contains(mDragItemsCanvas))
				DragCanvas.Children.Remove(mDragItemsCanvas);

			if (mCanvasMode == CanvasMode.Move)
			{
				Point cursorLocation = e.GetPosition(DragCanvas);
				switch (mItemsStatus)
				{
					case ItemsStatus.None:
						break;
					// A press with no real move leaves the selection as it is.
					case ItemsStatus.Selected:
						break;
					case ItemsStatus.Moving:
						MoveItems(cursorLocation);
						break;
					case ItemsStatus.Cloning:
						CloneItems();
						break;
					default:
						break;
				}
			}
			else if ((mCanvasMode == CanvasMode.Select) && (mIsDragInProgress == true))
			{
				mIsDragInProgress = false;

				// Built from the rubber band's Left/Top and its rendered size.
				Rect selectionRect = new Rect(
					Canvas.GetLeft(DragCanvas.Selection),
					Canvas.GetTop(DragCanvas.Selection),
					DragCanvas.Selection.ActualWidth,
					DragCanvas.Selection.ActualHeight);

				List<FrameworkElement> children = new List<FrameworkElement>();
				// Only Labels and Shapes.Lines count, and touching the band is enough; an item
				// need not lie fully inside it.
				foreach (UIElement elem in DragCanvas.Children)
				{
					if (elem is Label || elem is System.Windows.Shapes.Line)
					{
						FrameworkElement canvasChild = elem as FrameworkElement;
                        Rect bounds = SelectionManager.GetBounds(canvasChild);
						if (selectionRect.IntersectsWith(bounds) == true)
						{
							children.Add(canvasChild);
						}
					}
				}
				// Added to whatever the press kept, which is nothing unless Ctrl was held.
				SelectionManager.AddItems(children);

				// this is necessary since setting this to initially
				// visible causes an exception upon mouse-up
				DragCanvas.Selection.Visibility = Visibility.Hidden;

				DragCanvas.ReleaseMouseCapture();
			}
			// The next gesture starts in Move mode unless Shift or empty space changes it.
			mCanvasMode = CanvasMode.Move;
			mIsDragInProgress = false;

			DragCanvas.LeftMouseButtonDown = false;
			e.Handled = true;
		}

		protected override void OnCancelDraw(Point p)
		{
		}

		#endregion

		#region Private instance methods

		/// <summary>
		/// Called only when the user releases the mouse buttons
		/// </summary>
		/// <param name="mousePosition"></param>
		private void MoveItems(Point mousePosition)
		{
			// Commands for all moved items are collected here and run together as one
			// MacroCommand.
			List<Commands.ICommand> commands = new List<Commands.ICommand>();

            // need to create copy of children, since the foreach crashes when they are joined
            List<FrameworkElement> children = new List<FrameworkElement>();
            foreach (FrameworkElement elem in mDragItemsCanvas.Children)
            {
                children.Add(elem);
            }
            // we need to move them back to the original canvas before we
			// move on to the command processing, as we no longer use our
			// drag items canvas
            foreach (FrameworkElement child in children)
			{
				mDragItemsCanvas.Children.Remove(child);
				// The container is off the canvas by now, so each child goes straight back onto
				// DragCanvas.
				if (DragCanvas.Children.Contains(child) == false)
                { 
                    DragCanvas.Children.Add(child);
                }
            }

			foreach (FrameworkElement child in children)
			{
				if (child is System.Windows.Shapes.Line)
				{
                    System.Windows.Shapes.Line line = child as System.Windows.Shapes.Line;

                    mDragItemsCanvas.Children.Remove(child);
                    // Endpoints return to canvas coordinates by adding the container's Left/Top.
                    line.X1 += Canvas.GetLeft(mDragItemsCanvas);
					line.X2 += Canvas.GetLeft(mDragItemsCanvas);
					line.Y1 += Canvas.GetTop(mDragItemsCanvas);
					line.Y2 += Canvas.GetTop(mDragItemsCanvas);

                    // The line goes back to the ends its model holds and the move is handed to
                    // MoveLineCommand as a pixel offset, so it can be undone.
                    Models.Alphanumeric.Line lineModel = (Models.Alphanumeric.Line)line.Tag;
                    // Model X1 3 with GridWidth 8 is 24 px; a dropped line at X1 64 gives xOffset
                    // 40, the line goes back to 24, and MoveLineCommand gets 40.
                    double xOffset = line.X1 - lineModel.X1 * mViewManager.CanvasManager.GridWidth;
                    double yOffset = line.Y1 - lineModel.Y1 * mViewManager.CanvasManager.GridHeight;
                    line.X1 -= xOffset;
                    line.X2 -= xOffset;
                    line.Y1 -= yOffset;
                    line.Y2 -= yOffset;
                    // Writes the restored pixel ends back to the model in grid units and binds the
                    // view to it again.
                    UpdateLineModel(line);

					Commands.ICommand moveCommand = new MoveLineCommand(
						mViewManager.CanvasManager, child, xOffset, yOffset);

					commands.Add(moveCommand);
				}
				else
				{
                    mDragItemsCanvas.Children.Remove(child);// remove from mDragIC
                    // Labels get their Left/Top back in canvas coordinates before MoveItemCommand
                    // takes the grid size.
                    Canvas.SetLeft(child,
					Canvas.GetLeft(child) + Canvas.GetLeft(mDragItemsCanvas));
                    Canvas.SetTop(child,
						Canvas.GetTop(child) + Canvas.GetTop(mDragItemsCanvas));

					Commands.ICommand moveCommand = new MoveItemCommand(
						mViewManager.CanvasManager, child,
						mViewManager.CanvasManager.GridWidth,
						mViewManager.CanvasManager.GridHeight);

					commands.Add(moveCommand);
				}
			}

			// no-move in-place work-around for drag canvas. . .
			if ((commands.Count > 0) &&
				((Point.Subtract(mOrigMousePositon,
				mousePosition).Length > 2)))
			{
				// The command runs only if there was work and the release is more than 2 px from
				// the press.
				Controller.Command = new MacroCommand(commands);
				Controller.ExecuteCommand();
			}

            // Clearing the property releases the container's mouse capture.
            ElementBeingDragged = null;
			mItemsStatus = ItemsStatus.Selected;
		}

		/// <summary>
		/// AlphaBase items go back to the pixel position of their Col and Row, which are counted
		/// from 1: Col 1 maps to GetXFromCol(0). Other items go to 0,0.
		/// </summary>
		private void RestorePosition(FrameworkElement elem)
		{
			double left = 0;
			double top = 0;
			if (elem.Tag is AlphaBase)
			{
				AlphaBase alpha = (AlphaBase)elem.Tag;
				left = mViewManager.CanvasManager.GetXFromCol(alpha.Col - 1);
				top = mViewManager.CanvasManager.GetYFromRow(alpha.Row - 1);
			}
			mViewManager.CanvasManager.SetItemLeft(elem, left);
			mViewManager.CanvasManager.SetItemTop(elem, top);
		}

		/// <summary>
		/// The selection moves to the clones: it is cleared first, then each clone is added as its
		/// command is built.
		/// </summary>
		private void CloneItems()
		{
			SelectionManager.Clear();
			List<Commands.ICommand> commands = new List<Commands.ICommand>();

            foreach (FrameworkElement elem in mDragItemsCanvas.Children)
            {
                if (elem is System.Windows.Shapes.Line)
                {
                    System.Windows.Shapes.Line line = elem as System.Windows.Shapes.Line;

                    // Endpoints become canvas coordinates, and the line gets its own model from
                    // CreateLineModel.
                    line.X1 += Canvas.GetLeft(mDragItemsCanvas);
                    line.X2 += Canvas.GetLeft(mDragItemsCanvas);
                    line.Y1 += Canvas.GetTop(mDragItemsCanvas);
                    line.Y2 += Canvas.GetTop(mDragItemsCanvas);

                    commands.Add(CreateLineModel(line));
                }
                else
                {
                    // Labels are added at their position inside the container plus the container's
                    // Left/Top.
                    Commands.ICommand cmd = new AddItemCommand(
mViewManager.CanvasManager,
                    (Models.Alphanumeric.Page)MainWindow.Page,
                    elem,
                    Canvas.GetLeft(elem) + Canvas.GetLeft(
                        mDragItemsCanvas),
                    Canvas.GetTop(elem) + Canvas.GetTop(mDragItemsCanvas));

                    commands.Add(cmd);
                }

                SelectionManager.AddItem(elem);
            }

            // Detaches the clones after the loop so the commands can place them on another panel;
            // a WPF element has only one parent panel.
            mDragItemsCanvas.Children.Clear();

			Controller.Command = new MacroCommand(commands);
			Controller.ExecuteCommand();

            ElementBeingDragged = null;
            mItemsStatus = ItemsStatus.Selected;
		}

		/// <summary>
		/// Keeps width and height positive whichever way the cursor goes. Press (100,100), cursor
		/// (60,130): left 60, width 40, top 100, height 30.
		/// </summary>
		private void SetDragRectangle(MouseEventArgs e)
		{
			Views.Alphanumeric.DragCanvas dragCanvas =
				mViewManager.DragCanvas;
			Point p = e.GetPosition(dragCanvas);

			//The sign varies upon how the rectangle is moved -- it is calculated
			// in reference to the original position when the mouse-down occurred
			double x = p.X - mOrigMousePositon.X;
			double y = p.Y - mOrigMousePositon.Y;

			double calculatedX = mOrigMousePositon.X;
			double calculatedY = mOrigMousePositon.Y;
			if (x < 0)
			{
				calculatedX = p.X;
				x = -x;
			}

			if (y < 0)
			{
				calculatedY = p.Y;
				y = -y;
			}

            Canvas.SetLeft(dragCanvas.Selection, calculatedX);
            Canvas.SetTop(dragCanvas.Selection, calculatedY);
            dragCanvas.Selection.Width = x;
            dragCanvas.Selection.Height = y;
        }

        /// <summary>
        /// Gives the rubber band its own modifiable copy of its fill brush.
        /// </summary>
        private void SetDragRectangleOpacity()
        {
            Views.Alphanumeric.DragCanvas dragCanvas =
                mViewManager.DragCanvas;
            if (dragCanvas.Selection != null)
            {
                Brush brush = dragCanvas.Selection.Fill.Clone();
                dragCanvas.Selection.Fill = brush;
            }
        }

        /// <summary>
        /// Converts the line's pixel ends to grid units in its existing model and binds endpoints,
        /// thickness and colour back to it. A Tag that is not a Line model is left alone.
        /// </summary>
        private void UpdateLineModel(System.Windows.Shapes.Line line)
        {
            Models.Alphanumeric.Line oldLine = line.Tag as Models.Alphanumeric.Line;

            if (oldLine != null)
            {
                oldLine.X1 = line.X1 / mViewManager.CanvasManager.GridWidth;
                oldLine.Y1 = line.Y1 / mViewManager.CanvasManager.GridHeight;
                oldLine.X2 = line.X2 / mViewManager.CanvasManager.GridWidth;
                oldLine.Y2 = line.Y2 / mViewManager.CanvasManager.GridHeight;

                line.Tag = oldLine;

                DataBindingUtils.CreateBinding(oldLine, Models.Alphanumeric.Line.X1Property, line, System.Windows.Shapes.Line.X1Property,
                    new ScaleConverter(mViewManager.CanvasManager.GridWidth));
                DataBindingUtils.CreateBinding(oldLine, Models.Alphanumeric.Line.Y1Property, line, System.Windows.Shapes.Line.Y1Property,
                    new ScaleConverter(mViewManager.CanvasManager.GridHeight));
                DataBindingUtils.CreateBinding(oldLine, Models.Alphanumeric.Line.X2Property, line, System.Windows.Shapes.Line.X2Property,
                    new ScaleConverter(mViewManager.CanvasManager.GridWidth));
                DataBindingUtils.CreateBinding(oldLine, Models.Alphanumeric.Line.Y2Property, line, System.Windows.Shapes.Line.Y2Property,
                    new ScaleConverter(mViewManager.CanvasManager.GridHeight));

                DataBindingUtils.CreateBinding(oldLine, Models.Alphanumeric.Line.ThicknessProperty, line, Shape.StrokeThicknessProperty);
                DataBindingUtils.CreateBinding(oldLine, Models.Alphanumeric.Line.ColorProperty, line, Shape.StrokeProperty,
                    ConverterFactory.GetStringToBrushConverter());
            }
        }

        /// <summary>
        /// Gives a cloned line a new model in grid units, copying colour and thickness from the
        /// clone's model, and binds the view to it. AddItemCommand gets position 0,0 because the
        /// endpoints already hold canvas coordinates.
        /// </summary>
        private Commands.ICommand CreateLineModel(System.Windows.Shapes.Line line)
        {
            double left = line.X1;
            double top = line.Y1;

            Canvas.SetLeft(line, left);
            Canvas.SetTop(line, top);

            Models.Alphanumeric.Line actualLine = new Models.Alphanumeric.Line();
            actualLine.X1 = line.X1 / mViewManager.CanvasManager.GridWidth;
            actualLine.Y1 = line.Y1 / mViewManager.CanvasManager.GridHeight;
            actualLine.X2 = line.X2 / mViewManager.CanvasManager.GridWidth;
            actualLine.Y2 = line.Y2 / mViewManager.CanvasManager.GridHeight;

            Models.Alphanumeric.Line fakeLine = line.Tag as Models.Alphanumeric.Line;
            if (fakeLine != null)
            {
                actualLine.Color = fakeLine.Color;
                actualLine.Thickness = fakeLine.Thickness;
            }

            line.Tag = actualLine;

            DataBindingUtils.CreateBinding(actualLine, Models.Alphanumeric.Line.X1Property, line, System.Windows.Shapes.Line.X1Property,
                new ScaleConverter(mViewManager.CanvasManager.GridWidth));
            DataBindingUtils.CreateBinding(actualLine, Models.Alphanumeric.Line.Y1Property, line, System.Windows.Shapes.Line.Y1Property,
                new ScaleConverter(mViewManager.CanvasManager.GridHeight));
            DataBindingUtils.CreateBinding(actualLine, Models.Alphanumeric.Line.X2Property, line, System.Windows.Shapes.Line.X2Property,
                new ScaleConverter(mViewManager.CanvasManager.GridWidth));
            DataBindingUtils.CreateBinding(actualLine, Models.Alphanumeric.Line.Y2Property, line, System.Windows.Shapes.Line.Y2Property,
                new ScaleConverter(mViewManager.CanvasManager.GridHeight));

            DataBindingUtils.CreateBinding(actualLine, Models.Alphanumeric.Line.ThicknessProperty, line, Shape.StrokeThicknessProperty);
            DataBindingUtils.CreateBinding(actualLine, Models.Alphanumeric.Line.ColorProperty, line, Shape.StrokeProperty,
                ConverterFactory.GetStringToBrushConverter());

            PageBase page = MainWindow.Page;
            return new AddItemCommand(
                mViewManager.CanvasManager, (Models.Alphanumeric.Page)page,
                line, 0, 0);
        }
		#endregion
	}
}
