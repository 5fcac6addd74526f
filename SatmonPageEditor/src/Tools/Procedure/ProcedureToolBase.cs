namespace SatmonPageEditor.Tools.Procedure
{
    using System.Windows;
    using System.Windows.Input;
    using SatmonPageEditor.Views.Procedure;

    /// <summary>
    /// Represents a <see cref="ProcedureToolBase"/> tool.
    /// </summary>
    public abstract class ProcedureToolBase : ToolBase
    {
        /// <summary>
        /// The <see cref="ViewManager"/> for this tool.
        /// </summary>
        protected ViewManager mViewManager;

        /// <summary>
        /// This mouse position.
        /// </summary>
        private Point mPreviousMousePosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcedureToolBase"/> class.
        /// </summary>
        /// <param name="name">The tool name.</param>
        /// <param name="description">The description of the tool.</param>
        /// <param name="id">The id of the tool.</param>
        /// <param name="viewManager">The <see cref="ViewManager"/> for this tool.</param>
        public ProcedureToolBase(string name, string description, string id, ViewManager viewManager)
            : base(name, description, id)
        {
            mViewManager = viewManager;
        }

        #region Base Member Overrides

        /// <summary>
        /// Gets the current mouse position.
        /// </summary>
        public override Point CurrentMousePosition
        {
            // This returns the last position stored by a handler. Before any mouse event it is the
            // default (0,0).
            get { return mPreviousMousePosition; }
        }

        /// <summary>
        /// Begins the <see cref="Procedure"/> tool bound to the
        /// <see cref="ViewManager.DragWrapPanel"/>.
        /// </summary>
        public override void Begin()
        {
            // connect events up
            DragWrapPanel dragWrap = mViewManager.DragWrapPanel;
            // Preview (tunnelling) events reach this panel before its children, so the tool sees
            // clicks on labels first. Calling Begin twice subscribes twice, and each event then
            // runs twice.
            dragWrap.PreviewMouseLeftButtonDown += mCanvas_PreviewMouseLeftButtonDown;
            dragWrap.PreviewMouseMove += mCanvas_PreviewMouseMove;
            dragWrap.PreviewMouseLeftButtonUp += mCanvas_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// Ends the <see cref="Procedure"/> tool bound to the
        /// <see cref="ViewManager.DragWrapPanel"/>.
        /// </summary>
        public override void End()
        {
            // disconnect events
            DragWrapPanel dragWrap = mViewManager.DragWrapPanel;
            // Removing a handler that was never added does nothing, so End without Begin is
            // harmless.
            dragWrap.PreviewMouseLeftButtonDown -= mCanvas_PreviewMouseLeftButtonDown;
            dragWrap.PreviewMouseMove -= mCanvas_PreviewMouseMove;
            dragWrap.PreviewMouseLeftButtonUp -= mCanvas_PreviewMouseLeftButtonUp;
        }
        #endregion

        /// <summary>
        /// Handles <see cref="Mouse.PreviewMouseDownEvent"/> on the left mouse button.
        /// </summary>
        /// <param name="sender">Object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void mCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is stored after the tool handler runs. Inside OnMouseLeftButtonDown,
            // CurrentMousePosition still returns the last recorded point.
            OnMouseLeftButtonDown(e);

            Point p = e.GetPosition(mViewManager.DragWrapPanel);
            mPreviousMousePosition = p;
        }

        /// <summary>
        /// Handles <see cref="Mouse.PreviewMouseMoveEvent"/>.
        /// </summary>
        /// <param name="sender">Object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void mCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // The point is read before OnMouseMove but stored after it. During the call,
            // CurrentMousePosition holds the previous move's point, so a handler can take the
            // delta from it.
            Point p = e.GetPosition(mViewManager.DragWrapPanel);
            OnMouseMove(e);
            mPreviousMousePosition = p;
        }

        /// <summary>
        /// Handles <see cref="Mouse.PreviewMouseUpEvent"/> on the left mouse button.
        /// </summary>
        /// <param name="sender">Object where the event handler is attached.</param>
        /// <param name="e">The event data.</param>
        private void mCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The same ordering applies as for move: the stored point is updated only after the
            // release is handled.
            Point p = e.GetPosition(mViewManager.DragWrapPanel);
            OnMouseLeftMouseButtonUp(e);
            mPreviousMousePosition = p;
        }
    }
}
