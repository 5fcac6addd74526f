namespace SatmonPageEditor.Views.PageTree
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// The parameter tree: the source of every parameter drop in the editor. Parameter items
    /// carry their mnemonic as Tag (the first item, "Text", carries "Text"); folder items carry
    /// DirNodeMarker.Instance. A drag hands the drop targets a List&lt;string&gt; of mnemonics:
    /// the dragged parameter, or every parameter under a dragged folder.
    /// </summary>
    public class DragDropTreeView : TreeView
    {
        private Point mDragStartPoint;
        private TreeViewItem mDragItem;

        public DragDropTreeView()
        {
        }

        /// <summary>
        /// Remembers the pressed item and point; the drag starts only once the mouse has moved
        /// the system drag distance with the button held.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            mDragStartPoint = e.GetPosition(this);
            mDragItem = FindTreeViewItem(e.OriginalSource as DependencyObject);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            mDragItem = null;
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (mDragItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Vector delta = e.GetPosition(this) - mDragStartPoint;
            if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            List<string> parameters = new List<string>();
            AddParameters(mDragItem, parameters);
            // One drag per press.
            mDragItem = null;

            if (parameters.Count > 0)
            {
                // The receivers read the data back with GetData(typeof(List<string>)). This call
                // returns when the drag ends.
                DragDrop.DoDragDrop(this, new DataObject(typeof(List<string>), parameters), DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Adds the mnemonic of a parameter item, or, for a folder, those of all parameter items
        /// below it in tree order.
        /// </summary>
        private static void AddParameters(TreeViewItem item, List<string> parameters)
        {
            if (item.Tag is DirNodeMarker)
            {
                foreach (object child in item.Items)
                {
                    TreeViewItem childItem = child as TreeViewItem;
                    if (childItem != null)
                    {
                        AddParameters(childItem, parameters);
                    }
                }
            }
            else
            {
                string mnemonic = item.Tag as string;
                if (mnemonic != null)
                {
                    parameters.Add(mnemonic);
                }
            }
        }

        /// <summary>
        /// Walks up from the pressed element to the nearest TreeViewItem; null when the press was
        /// not on an item (for example on the scroll bar).
        /// </summary>
        private static TreeViewItem FindTreeViewItem(DependencyObject obj)
        {
            while (obj != null && !(obj is TreeViewItem))
            {
                if (obj is Visual || obj is System.Windows.Media.Media3D.Visual3D)
                {
                    obj = VisualTreeHelper.GetParent(obj);
                }
                else
                {
                    obj = LogicalTreeHelper.GetParent(obj);
                }
            }
            return obj as TreeViewItem;
        }
    }
}
