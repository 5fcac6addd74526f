using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SatmonPageEditor.Views.Alphanumeric
{
    /// <summary>
    /// Adapter that lets page-level code and commands change the alphanumeric canvas through
    /// ICanvasManager. It always works on the single DragCanvas from ViewManager and knows the
    /// size of a character cell, so pixel positions can be turned into columns and rows.
    /// </summary>
    public class CanvasManager : ICanvasManager
    {
        #region Vars
        /// <summary>singleton instance</summary>
        private static CanvasManager mCanvasManager;
        /// <summary>width of a character cell in pixels</summary>
        private double mGridWidth = 0;
        /// <summary>height of a character cell in pixels</summary>
        private double mGridHeight = 0;
        #endregion

        #region Constructors
        public static CanvasManager Instance
        {
            get
            {
                if (mCanvasManager == null)
                {
                    mCanvasManager = new CanvasManager();
                }
                return mCanvasManager;
            }
        }

        private CanvasManager()
        {
        }
        #endregion

        #region Attributes
        private DragCanvas DragCanvas
        {
            get { return ViewManager.Instance.DragCanvas; }
        }

        private SelectionManager SelectionManager
        {
            get { return ViewManager.Instance.SelectionManager; }
        }

        public Brush Background
        {
            set { DragCanvas.Background = value; }
        }

        /// <summary>
        /// These are the canvas's explicit Width and Height, which read NaN while unset.
        /// </summary>
        public double Width
        {
            get { return DragCanvas.Width; }
            set { DragCanvas.Width = value; }
        }

        public double Height
        {
            get { return DragCanvas.Height; }
            set { DragCanvas.Height = value; }
        }

        /// <summary>width of a character cell in pixels</summary>
        public double GridWidth
        {
            get { return mGridWidth; }
            set { mGridWidth = value; }
        }

        /// <summary>height of a character cell in pixels</summary>
        public double GridHeight
        {
            get { return mGridHeight; }
            set { mGridHeight = value; }
        }

        /// <summary>number of columns; setting it resizes the canvas to whole cells</summary>
        public int Cols
        {
            set { DragCanvas.Width = value * mGridWidth; }
        }

        /// <summary>number of rows; setting it resizes the canvas to whole cells</summary>
        public int Rows
        {
            set { DragCanvas.Height = value * mGridHeight; }
        }

        public UIElementCollection Elements
        {
            get { return DragCanvas.Children; }
        }

        public Shape Selection
        {
            get { return DragCanvas.Selection; }
            set { DragCanvas.Selection = value; }
        }

        public AdornerLayer AdornerLayer
        {
            get { return DragCanvas.AdornerLayer; }
            set { DragCanvas.AdornerLayer = value; }
        }
        #endregion

        #region Methods
        /// <summary>Places the element at the given pixel position and adds it to the canvas</summary>
        public void AddItem(UIElement elem, double x, double y)
        {
            Canvas.SetLeft(elem, x);
            Canvas.SetTop(elem, y);
            DragCanvas.Children.Add(elem);
        }

        /// <summary>Places the element in the given 0-based cell and adds it to the canvas</summary>
        public void AddItemAtColumnRow(UIElement elem, int col, int row)
        {
            AddItem(elem, GetXFromCol(col), GetYFromRow(row));
        }

        /// <summary>
        /// Takes the element off the canvas. The selection is left alone, so a drag can lift
        /// selected items into its own canvas.
        /// </summary>
        public void RemoveItem(UIElement elem)
        {
            DragCanvas.Children.Remove(elem);
        }

        /// <summary>Removes every element and drops the selection with its adorners</summary>
        public void Clear()
        {
            SelectionManager.Clear();
            DragCanvas.Children.Clear();
        }

        /// <summary>Selects every label and line on the canvas, but not the selection shape</summary>
        public void SelectAll()
        {
            SelectionManager.Clear();
            List<FrameworkElement> lItems = new List<FrameworkElement>();
            foreach (UIElement lChild in DragCanvas.Children)
            {
                if (lChild != DragCanvas.Selection && (lChild is Label || lChild is Line))
                {
                    lItems.Add((FrameworkElement)lChild);
                }
            }
            SelectionManager.AddItems(lItems);
        }

        /// <summary>Returns the 0-based column containing the pixel x</summary>
        public int GetColumn(double x)
        {
            return (int)Math.Floor(x / mGridWidth);
        }

        /// <summary>Returns the 0-based row containing the pixel y</summary>
        public int GetRow(double y)
        {
            return (int)Math.Floor(y / mGridHeight);
        }

        /// <summary>Snaps a pixel x to the left edge of its column</summary>
        public double GetX(double x)
        {
            return GetColumn(x) * mGridWidth;
        }

        /// <summary>Snaps a pixel y to the top edge of its row</summary>
        public double GetY(double y)
        {
            return GetRow(y) * mGridHeight;
        }

        /// <summary>Returns the pixel x of the left edge of the 0-based column</summary>
        public double GetXFromCol(int col)
        {
            return col * mGridWidth;
        }

        /// <summary>Returns the pixel y of the top edge of the 0-based row</summary>
        public double GetYFromRow(int row)
        {
            return row * mGridHeight;
        }

        public double GetItemLeft(UIElement elem)
        {
            return Canvas.GetLeft(elem);
        }

        public double GetItemRight(UIElement elem)
        {
            return Canvas.GetRight(elem);
        }

        public double GetItemTop(UIElement elem)
        {
            return Canvas.GetTop(elem);
        }

        public double GetItemBottom(UIElement elem)
        {
            return Canvas.GetBottom(elem);
        }

        public void SetItemLeft(UIElement elem, double l)
        {
            Canvas.SetLeft(elem, l);
        }

        public void SetItemRight(UIElement elem, double r)
        {
            Canvas.SetRight(elem, r);
        }

        public void SetItemTop(UIElement elem, double t)
        {
            Canvas.SetTop(elem, t);
        }

        public void SetItemBottom(UIElement elem, double b)
        {
            Canvas.SetBottom(elem, b);
        }

        /// <summary>
        /// Forwards the page validation result so that invalid fields are painted red.
        /// </summary>
        public void OnCheckPageForInvalidItems(object sender, SatmonPageEditor.Models.CheckPageEventArgs args)
        {
            DragCanvas.OnCheckPageForInvalidItems(sender, args);
        }

        /// <summary>
        /// Forwards the page validation result so that overlapping fields are painted purple.
        /// </summary>
        public void OnCheckPageForOverlappingItems(object sender, SatmonPageEditor.Models.CheckPageEventArgs args)
        {
            DragCanvas.OnCheckPageForOverlappingItems(sender, args);
        }
        #endregion
    }
}
