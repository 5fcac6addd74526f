/*
 * Geometry helpers for dragging and dropping on canvases. They find which direct canvas child
 * contains a hit element, compute a dragged element's rectangle from offsets measured from either
 * side, choose which of two side offsets is set, and shift a drop point left so the dropped
 * alphanumeric items fit within the canvas width. The methods are independent and share no state.
 */
using System;
using System.Linq;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Views;
using System.Windows;
using SatmonPageEditor.Views.Alphanumeric;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace SatmonPageEditor.Utils
{
    public static class CanvasUtils
    {
        /// <summary>
        /// Walks up from depObj through the visual tree for Visual and Visual3D objects and through
        /// the logical tree otherwise, stopping at the first element that is a direct child of
        /// canvas. Returns null when it reaches the root without a match.
        /// </summary>
        internal static UIElement FindCanvasChild(DragCanvas canvas, DependencyObject depObj)
        {
            while (depObj != null)
            {
                UIElement element = depObj as UIElement;
                if (element != null && canvas.Children.Contains(element))
                    break;

                if ((depObj is Visual) || (depObj is Visual3D))
                    depObj = VisualTreeHelper.GetParent(depObj);
                else
                    depObj = LogicalTreeHelper.GetParent(depObj);
            }

            return depObj as UIElement;
        }

        /// <summary>
        /// The canvas's own Width and Height serve as the element size. With a Modify flag set, the
        /// offset counts from the left or top; otherwise it counts from the right or bottom.
        /// Example: ActualWidth 500, Width 100 and a right offset of 50 give left = 350.
        /// </summary>
        internal static Rect CalculateDragElementRect(DragItemsCanvas canvas, double newHorizOffset, double newVertOffset)
        {
            if (canvas == null)
                throw new InvalidOperationException("canvas is null.");

            Size elementSize = new Size(canvas.Width, canvas.Height);

            double left;
            if (canvas.ModifyLeftOffset)
                left = newHorizOffset;
            else
                left = (canvas.ActualWidth - newHorizOffset - elementSize.Width);

            double top;
            if (canvas.ModifyTopOffset)
                top = newVertOffset;
            else
                top = (canvas.ActualHeight - newVertOffset - elementSize.Height);

            return new Rect(new Point(left, top), elementSize);
        }

        /// <summary>
        /// Prefers side1; falls back to side2 with useSide1 false. When both are NaN it returns 0
        /// and useSide1 stays true. Example: (NaN, 20) gives 20 and false.
        /// </summary>
        internal static double ResolveOffset(double side1, double side2, out bool useSide1)
        {
            useSide1 = true;
            double result;
            if (Double.IsNaN(side1))
            {
                if (Double.IsNaN(side2))
                    result = 0.0;
                else
                {
                    result = side2;
                    useSide1 = false;
                }
            }
            else
                result = side1;

            return result;
        }

        /// <summary>
        /// Adds one grid cell for each element after the first, plus each element's length in
        /// cells, then moves left by any overflow. Example: Width 400, GridWidth 10, X 390, lengths
        /// 3 and 2: offset = -10 + 10 + 50 = 50, so X becomes 340.
        /// </summary>
        internal static Point CalculateDroppedItemsPosition(CanvasManager canvasManager,
                                                            Point mousePosition,
                                                            int rowOffset,
                                                            params AlphaBase[] elements)
        {
            // adjust point to match canvas row
            mousePosition.Y = mousePosition.Y + (canvasManager.GridHeight * rowOffset);

            double offset = mousePosition.X - canvasManager.Width;

            offset += (elements.Length - 1) * canvasManager.GridWidth;

            for (int i = 0; i < elements.Length; i++)
            {
                AlphaBase alphaBase = elements[i];

                offset += (alphaBase.Length * canvasManager.GridWidth);
            }

            if (offset > 0)
                return new Point(mousePosition.X - offset, mousePosition.Y);
            else
                return mousePosition;
        }
    }
}
