/*
 * A selection can be cleared, have elements added, list the selected elements, and give the
 * rectangle that bounds them.
 */
using System.Collections.Generic;
using System.Windows;

namespace SatmonPageEditor.Views {
    public interface ISelectionManager {
        void Clear();
        void AddItem(FrameworkElement elem);
        List<FrameworkElement> SelectedItems {
            get;
        }
        Rect BoundingRect {
            get;
        }
    }
}
