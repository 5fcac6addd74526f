/*
 * A wrap panel of UI elements that can be added, inserted at an index, removed, and looked up by
 * index. It also exposes size, background, the element collection and an adorner layer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SatmonPageEditor.Views.Procedure {
    public interface IWrapPanelManager {
        void AddItem(UIElement elem);
        /// <summary>
        /// Unlike AddItem, this returns a bool, so the caller learns whether the insert at that
        /// index happened.
        /// </summary>
        bool InsertItem(int index, UIElement elem);
        void RemoveItem(UIElement elem);
        Brush Background {
            set;
        }
        double Width {
            get;
            set;
        }
        double Height {
            get;
            set;
        }
        /// <summary>
        /// Pairs with InsertItem: gets an element's position so another element can be inserted
        /// next to it.
        /// </summary>
        int GetItemIndex(UIElement elem);
        UIElementCollection Elements {
            get;
        }
        void Clear();

        AdornerLayer AdornerLayer {
            get;
            set;
        }
    }
}
