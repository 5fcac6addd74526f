/*
 * A drawing tool has a name, description and ID, the current mouse position, Begin and End calls,
 * and a widget. It raises events that pass a point when drawing begins, ends or is cancelled.
 * ToolChangedHandler passes a tool.
 */
using System.Windows;
using System.Windows.Controls;

namespace SatmonPageEditor.Tools {
    public delegate void BeginDrawHandler(Point p);
    public delegate void EndDrawHandler(Point p);
    public delegate void CancelDrawHandler(Point p);
    public delegate void ToolChangedHandler(ITool tool);

    public interface ITool {
        string Name { get; }
        string Description { get; }
        string ID { get; }
        Point CurrentMousePosition { get; }
        void Begin();
        void End();
        event BeginDrawHandler BeginDraw;
        event EndDrawHandler EndDraw;
        event CancelDrawHandler CancelDraw;
        UIElement Widget { get; }
    }
}
