using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SatmonPageEditor.Views
{
    /// <summary>
    /// Ghost of a dragged item: a rectangle painted with the given brush (usually a VisualBrush of
    /// the item) that follows the mouse over the adorned element.
    /// </summary>
    public class DragAdorner : Adorner
    {
        #region Vars
        /// <summary>the rectangle that shows the dragged item</summary>
        private Rectangle mChild;
        /// <summary>offset from the adorned element's top left corner</summary>
        private double mOffsetLeft = 0;
        private double mOffsetTop = 0;
        #endregion

        #region Constructors
        /// <param name="adornedElement">element the ghost is drawn over</param>
        /// <param name="size">size of the ghost</param>
        /// <param name="brush">fill of the ghost</param>
        public DragAdorner(UIElement adornedElement, Size size, Brush brush) : base(adornedElement)
        {
            mChild = new Rectangle();
            mChild.Fill = brush;
            mChild.Width = size.Width;
            mChild.Height = size.Height;
            mChild.IsHitTestVisible = false;
            IsHitTestVisible = false;
            AddVisualChild(mChild);
        }
        #endregion

        #region Methods
        /// <summary>Moves the ghost to the given offset from the adorned element</summary>
        public void SetOffsets(double left, double top)
        {
            mOffsetLeft = left;
            mOffsetTop = top;
            AdornerLayer lLayer = VisualTreeHelper.GetParent(this) as AdornerLayer;
            if (lLayer != null)
            {
                lLayer.Update(AdornedElement);
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            mChild.Measure(constraint);
            return mChild.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            mChild.Arrange(new Rect(mChild.DesiredSize));
            return finalSize;
        }

        protected override int VisualChildrenCount { get { return 1; } }
        protected override Visual GetVisualChild(int index) { return mChild; }

        /// <summary>Adds the offset to the placement the adorner layer gives</summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup lResult = new GeneralTransformGroup();
            lResult.Children.Add(base.GetDesiredTransform(transform));
            lResult.Children.Add(new TranslateTransform(mOffsetLeft, mOffsetTop));
            return lResult;
        }
        #endregion
    }
}
