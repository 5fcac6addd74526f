/*
 * Enums for the alphanumeric canvas: the canvas mode, and the state of the items being edited.
 */
namespace SatmonPageEditor.Tools.Alphanumeric {
    public enum CanvasMode {
        Move,
        Select
    }
    public enum ItemsStatus {
        None,
        Selected,
        Moving,
        Cloning
    }
}
