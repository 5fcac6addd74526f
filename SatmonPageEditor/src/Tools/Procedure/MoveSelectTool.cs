namespace SatmonPageEditor.Tools.Procedure
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using SatmonPageEditor.Commands.Procedure;
    using SatmonPageEditor.Controllers;
    using SatmonPageEditor.Models.Procedure;
    using SatmonPageEditor.UserControls;
    using SatmonPageEditor.Views.Procedure;
    using Page = SatmonPageEditor.Models.Procedure.Page;

    /// <summary>
    /// Represents a <see cref="MoveSelectTool"/> tool.
    /// </summary>
    public class MoveSelectTool : ProcedureToolBase
    {
        /// <summary>
        /// Reference to the <see cref="MainWindow"/>.
        /// </summary>
        private MainWindow mMainWindow;

        /// <summary>
        /// The Control being dragged.
        /// </summary>
        private ContentControl mElementBeingDragged;

        /// <summary>
        /// The value of the index, before the drag operation takes place.
        /// </summary>
        private int mOrigIndex;

        /// <summary>
        /// The value of the index of the previous drag.
        /// </summary>
        private int mPreviousIndex;

        /// <summary>
        /// Boolean to control drag in progress.
        /// </summary>
        private bool mIsDragInProgress;

        /// <summary>
        /// Original click mouse positon.
        /// </summary>
        private Point mOrigMousePositon;

        /// <summary>
        /// Initializes a new instance of the <see cref="MoveSelectTool"/> class.
        /// </summary>
        /// <param name="name">The tool name.</param>
        /// <param name="description">The description of the tool.</param>
        /// <param name="id">The id of the tool.</param>
        /// <param name="viewManager">The view manager for this tool.</param>
        public MoveSelectTool(string name, string description, string id, ViewManager viewManager)
            : base(name, description, id, viewManager)
        {
            // the widget is a StackPanel
            var widget = new StackPanel();

            // collapse the property panels
            mViewManager.ProcTextOnlyProperties.Visibility = Visibility.Collapsed;
            // A WPF element can have only one logical parent, so these shared panels must not
            // already sit in another panel, or Add throws InvalidOperationException.
            widget.Children.Add(mViewManager.ProcTextOnlyProperties);
            mViewManager.ProcParamProperties.Visibility = Visibility.Collapsed;
            widget.Children.Add(mViewManager.ProcParamProperties);

            // set the member widget to this instance so that the tool options are displayed
            mWidget = widget;
        }

        /// <summary>
        /// Gets the <see cref="MainWindow"/>.
        /// </summary>
        public MainWindow MainWindow
        {
            get
            {
                if (mMainWindow == null)
                {
                    // The window is cached on first access. The cast throws InvalidCastException
                    // if the application's main window is not a MainWindow.
                    mMainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
                }

                return mMainWindow;
            }
        }

        /// <summary>
        /// Gets the <see cref="MainWindow"/> <see cref="Views.Procedure.DragWrapPanel"/>.
        /// </summary>
        private DragWrapPanel DragWrapPanel
        {
            get
            {
                return mViewManager.DragWrapPanel;
            }
        }

        /// <summary>
        /// Gets the <see cref="MainWindow "/> <see cref="Views.Procedure.SelectionManager"/>.
        /// </summary>
        private SelectionManager SelectionManager
        {
            get
            {
                return mViewManager.SelectionManager;
            }
        }

        /// <summary>
        /// Gets the <see cref="MainWindow "/> <see cref="UserControls.ProcParamProperties"/>.
        /// </summary>
        private ProcParamProperties ProcParamProperties
        {
            get
            {
                return mViewManager.ProcParamProperties;
            }
        }

        /// <summary>
        /// Gets the <see cref="MainWindow "/> <see cref="UserControls.ProcTextOnlyProperties"/>.
        /// </summary>
        private ProcTextOnlyProperties ProcTextOnlyProperties
        {
            get
            {
                return mViewManager.ProcTextOnlyProperties;
            }
        }

        /// <summary>
        /// Gets the <see cref="ProcController"/> singleton.
        /// </summary>
        private ProcController Controller
        {
            get { return ProcController.Instance; }
        }

        /// <summary>
        /// Gets the <see cref="Views.Procedure.ProcWrapPanelManager"/>.
        /// </summary>
        private ProcWrapPanelManager WrapPanelManager
        {
            get
            {
                return mViewManager.WrapPanelManager;
            }
        }

        #region Base Member Overrides

        /// <summary>
        /// Begins the <see cref="Procedure"/> <see cref="MoveSelectTool"/> bound to the
        /// <see cref="MainWindow.DragWrapPanel"/>.
        /// </summary>
        public override void Begin()
        {
            // The base wires the preview mouse handlers; every Begin needs a matching End.
            base.Begin();
        }

        /// <summary>
        /// Ends <see cref="Procedure"/> <see cref="MoveSelectTool"/> bound to the
        /// <see cref="MainWindow.DragWrapPanel"/>.
        /// </summary>
        public override void End()
        {
            base.End();
        }
        #endregion

        /// <summary>
        /// Occurs when the user presses the mouse button when the mouse is over the
        /// <see cref="MainWindow.DragWrapPanel"/>.
        /// </summary>
        /// <param name="e">
        /// The event arguments for the left mouse button.
        /// </param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Keep the left mouse button down to get the UserControl and not the Label when the user
            // clicks on the spot on the control where the label is.
            DragWrapPanel.LeftMouseButtonDown = true;

            // main window must get focus in order for keyboard events from DELETE to be picked up
            DragWrapPanel.Focus();

            // obtain the WrapPanel child
            mElementBeingDragged = DragWrapPanel.FindWrapPanelChild(e.Source as DependencyObject) as ContentControl;

            // clear the selection manager at the start of the event
            SelectionManager.Clear();

            // This is null when the click is not inside a WrapPanel child.
            if (mElementBeingDragged != null)
            {
                // indicate that the mouse is over a valid UIElement
                SelectionManager.AddItem(mElementBeingDragged);

                // capture the original index of the WrapPanel - so we can reset on an invalid drag
                mOrigIndex = DragWrapPanel.Children.IndexOf(mElementBeingDragged);
                // Starting equal to mOrigIndex means a click with no movement records no command
                // on release.
                mPreviousIndex = mOrigIndex;

                // set when the drag is in progress
                mIsDragInProgress = false;

                // capture the mouse and track events for the span of the drag
                DragWrapPanel.CaptureMouse();

                // only turn on dragging when the click is over an item
                mIsDragInProgress = true;
            }
            else
            {
                // reset the parameter properties display
                ProcParamProperties.Visibility = Visibility.Collapsed;
                // A click on empty space deselects everything and hides both property panels.
                ProcTextOnlyProperties.Visibility = Visibility.Collapsed;
            }

            // capture the original mouse position to use as a shift factor
            mOrigMousePositon = e.GetPosition(DragWrapPanel);

            // set the event to handled
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when the user is moving the mouse over the <see cref="MainWindow.DragWrapPanel"/>.
        /// </summary>
        /// <param name="e">
        /// The event arguments for the mouse move event.
        /// </param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves without a press on an item are ignored.
            if (!mIsDragInProgress)
            {
                return;
            }

            if (mElementBeingDragged == null)
            {
                return;
            }

            var p = e.GetPosition(DragWrapPanel);
            // HitTest returns null where nothing hit-testable lies under the point.
            HitTestResult result = VisualTreeHelper.HitTest(DragWrapPanel, p);

            if (result != null)
            {
                // if its a Label in the WrapPanel, get the containing UserControl in the
                // WrapPanel and to be the dragged UIElement
                var lblHit = DragWrapPanel.FindHitLabel(result.VisualHit);

                // move the item to the new position
                var hitIndex = DragWrapPanel.Children.IndexOf(lblHit);
                // IndexOf returns -1 when the hit label is not a direct child, so such moves are
                // ignored. Skipping the previous index stops a remove and insert on every mouse
                // move over the same item.
                if ((hitIndex >= 0) && (hitIndex != mPreviousIndex))
                {
                    // Remove then Insert puts the element at the hovered index. For example,
                    // dragging A (0) over C (2) in A B C D removes A to give B C D, then inserts
                    // at 2 to give B C A D.
                    DragWrapPanel.Children.Remove(mElementBeingDragged);
                    DragWrapPanel.Children.Insert(hitIndex, mElementBeingDragged);
                    // This now holds the element's live index, which is compared against
                    // mOrigIndex on release.
                    mPreviousIndex = hitIndex;
                }
            }
        }

        /// <summary>
        /// Occurs when a user releases the left mouse button when the mouse is over the
        /// <see cref="MainWindow.DragWrapPanel"/>.
        /// </summary>
        /// <param name="e">
        /// The event arguments for the left mouse button.
        /// </param>
        protected override void OnMouseLeftMouseButtonUp(MouseButtonEventArgs e)
        {
            // This returns when the press was on empty space, leaving the event unhandled. The
            // flag is cleared first so the context menu opens again.
            if (mElementBeingDragged == null)
            {
                DragWrapPanel.LeftMouseButtonDown = false;
                return;
            }

            // Capture is released before the command runs, so a failing command still leaves the
            // mouse free.
            DragWrapPanel.ReleaseMouseCapture();
            mIsDragInProgress = false;

            // only lay down the object on a valid position
            if (mPreviousIndex != mOrigIndex)
            {
                // A command is only recorded when the final index differs from the start. Dragging
                // an item back to its origin records nothing.
                Controller.Command = new MoveItemCommand(
                    (Page)MainWindow.Page,
                    WrapPanelManager,
                    SelectionManager.SelectedItems[0]);
                Controller.ExecuteCommand();
            }

            // reset the context menu selected child
            mElementBeingDragged = null;

            // no drag in progress anymore
            DragWrapPanel.LeftMouseButtonDown = false;

            // Marking the event handled stops the tunnelling preview event from reaching the
            // children.
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when a the <see cref="MoveSelectTool"/> is notified that it should cancel the draw
        /// operation in progress.
        /// </summary>
        /// <param name="p">The position of the mouse when the cancel draw was requested.</param>
        protected override void OnCancelDraw(Point p)
        {
        }
    }
}
