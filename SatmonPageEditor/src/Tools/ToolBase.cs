/*
 * Abstract base for editor tools. It keeps the name, description and ID passed to its constructor
 * as read-only values and exposes a widget field that subclasses fill in. Subclasses supply the
 * current mouse position, the Begin and End steps, and the left-button down, move, up and cancel
 * handlers. The three draw events are declared here for listeners to subscribe to.
 */
using System.ComponentModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Diagnostics.CodeAnalysis;

namespace SatmonPageEditor.Tools
{
    public abstract class ToolBase : ITool
    {
        private readonly string mName;
        private readonly string mDescription;
        private readonly string mID;

        /// <summary>
        /// Left null by this class, and Widget returns whatever a subclass assigns, so callers see
        /// null until then.
        /// </summary>
        protected UIElement mWidget;

        public event BeginDrawHandler BeginDraw;
        public event EndDrawHandler EndDraw;
        public event CancelDrawHandler CancelDraw;

        public string Name
        {
            get
            {
                return mName;
            }
        }

        public string Description
        {
            get
            {
                return mDescription;
            }
        }

        public string ID
        {
            get
            {
                return mID;
            }
        }

        public UIElement Widget
        {
            get
            {
                return mWidget;
            }
        }

        public abstract Point CurrentMousePosition
        {
            get;
        }

        public ToolBase(string name, string description, string id)
        {
            mName = name;
            mDescription = description;
            mID = id;
        }

        public abstract void Begin();
        public abstract void End();

        protected abstract void OnMouseLeftButtonDown(MouseButtonEventArgs e);
        protected abstract void OnMouseMove(MouseEventArgs e);
        protected abstract void OnMouseLeftMouseButtonUp(MouseButtonEventArgs e);
        protected abstract void OnCancelDraw(Point p);
    }
}
