/*
 * A canvas of positioned UI elements. Items are added at an x, y position, removed, and read or
 * moved by their left, right, top or bottom edge. It also exposes its size, background, child
 * elements, a selection shape and an adorner layer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SatmonPageEditor.Views.Alphanumeric {
    public interface ICanvasManager {
        void AddItem(UIElement elem, double x, double y);
        void RemoveItem(UIElement elem);
        /// <summary>
        /// Background can only be set, not read.
        /// </summary>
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
        double GetX(double x);
        double GetY(double y);
        /// <summary>
        /// Edge getters and setters come in pairs, so an item can be placed by whichever edge the
        /// caller knows.
        /// </summary>
        double GetItemLeft(UIElement elem);
        double GetItemRight(UIElement elem);
        double GetItemTop(UIElement elem);
        double GetItemBottom(UIElement elem);
        void SetItemLeft(UIElement elem, double l);
        void SetItemRight(UIElement elem, double r);
        void SetItemTop(UIElement elem, double t);
        void SetItemBottom(UIElement elem, double b);

        UIElementCollection Elements {
            get;
        }

        void Clear();

        Shape Selection {
            get;
            set;
        }

        AdornerLayer AdornerLayer {
            get;
            set;
        }
    }
}
