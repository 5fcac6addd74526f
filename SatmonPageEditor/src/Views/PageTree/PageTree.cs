/*
 * Lets the user reorder page and folder nodes in a WPF tree by dragging them, and delete a node
 * from a right-click menu. A left press records the pointer position. A move of at least 3 pixels
 * then builds a semi-transparent image of the selected item and starts a blocking DoDragDrop, with
 * the selected model object as the payload. While that call runs, the drag events move the image
 * and mark the item under the cursor through an attached property. A drop or a button release
 * clears the shared drag state. A drop onto another node sends the controller a delete-then-insert
 * macro. The controller and the selection manager are taken from ViewManager on each access.
 */
namespace SatmonPageEditor.Views.PageTree
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using Views;
    using Controllers;
    using Models;
    using SatmonPageEditor.Models.PageTree;
    using SatmonPageEditor.Commands;
    using System;

    public class PageTree : TreeView
    {
        /// <summary>
        /// Replaced by a fresh menu on each right-click that hits a node, so this first instance is
        /// never opened by the code here.
        /// </summary>
        private ContextMenu mContextMenu = new ContextMenu();

        /// <summary>
        /// Set once DoDragDrop is started, so each press starts at most one drag; cleared on
        /// left-button release or drop.
        /// </summary>
        private bool mIsDragging = false;
        /// <summary>
        /// The floating image of the dragged item; null when no image is shown, which lets the
        /// release and drop handlers skip removal.
        /// </summary>
        private DragAdorner mDragAdorner;
        private AdornerLayer mAdornerLayer;
        /// <summary>
        /// Pointer position at the last left press, in this tree's coordinates; the base for both
        /// the drag threshold and the image offsets.
        /// </summary>
        private Point mOrigMousePosition;
        private ModelBase mItemUnderDragCursor;
        /// <summary>
        /// Becomes true once the 3-pixel threshold is crossed, so later small moves in the same
        /// gesture are not filtered out.
        /// </summary>
        private bool mElementBeingDraggedMoved = false;


        public PageTree()
        {
            // Without AllowDrop the tree would receive no DragEnter, DragOver or Drop events;
            // Focusable lets the right-click handler call Focus().
            this.AllowDrop = true;
            Focusable = true;
        }
        public PageTreeController Controller
        {
            get { return ViewManager.GetManager().Controller; }
        }
        private SelectionManager SelectionManager
        {
            get { return ViewManager.GetManager().SelectionManager; }
        }
        /// <summary>
        /// Paints the whole item with a VisualBrush, but sizes the image to the last Border found
        /// among the children of the item's Grid. The image is added to this tree's adorner layer,
        /// and that layer is returned so the image can later be removed from the same layer.
        /// </summary>
        private AdornerLayer InitializeAdornerLayer(TreeViewItem itemToDrag)
        {
            VisualBrush vb = new VisualBrush(itemToDrag);

            for(int i = 0; i < VisualTreeHelper.GetChildrenCount(itemToDrag); i++)
            {
                Grid grid = VisualTreeHelper.GetChild(itemToDrag, i) as Grid;
                if(grid != null)
                {
                    foreach(var child in grid.Children)
                    {
                        Border border = child as Border;
                        if(border != null)
                        {
                            mDragAdorner = new DragAdorner(this, border.RenderSize, vb);
                        }
                    }
                }
            }
            // Makes the image semi-transparent so the items beneath stay visible.
            mDragAdorner.Opacity = 0.6;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            layer.Add(mDragAdorner);
            return layer;
        }
        /// <summary>
        /// Returns null until the top-level containers exist. Otherwise it collects the model and
        /// its NodeBase ancestors, skipping any other ancestors, and reverses them to root-first
        /// order. It then descends one container generator per level. Example: page P in folder D
        /// in folder R gives [P, D, R], reversed to [R, D, P]; R comes from this tree's generator,
        /// D from R's, and P from D's.
        /// </summary>
        private TreeViewItem GetTreeViewItem(ModelBase model)
        {
            if (ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            List<ModelBase> models = new List<ModelBase>();
            ModelBase m = model;
            models.Add(m);
            while (m.Parent != null)
            {
                m = m.Parent;
                if (m is NodeBase)
                {
                    models.Add(m);
                    System.Console.WriteLine("models.Add called");
                }
            }
            if (models.Count == 0)
            {
                return null;
            }
            models.Reverse();

            TreeViewItem item = ItemContainerGenerator.ContainerFromItem(models[0]) as TreeViewItem;
            models.RemoveAt(0);
            foreach (ModelBase mod in models)
            {
                item = item.ItemContainerGenerator.ContainerFromItem(mod) as TreeViewItem;
            }
            return item;
        }
        /// <summary>
        /// Computes x as the horizontal movement since the press. Computes y as the selected item's
        /// top in tree coordinates plus the vertical movement. Example: press at (40,100), item top
        /// at 90, pointer at (60,150): x = 20 and y = 90 + 50 = 140.
        /// </summary>
        private void UpdateDragAdornerLocation()
        {
            if (mDragAdorner != null)
            {
                Point currentPosition = MouseUtilities.GetMousePosition(this);
                double x = currentPosition.X - mOrigMousePosition.X;
                var draggedItem = GetTreeViewItem(SelectionManager.SelectedItem);
                var draggedItemOrigin = draggedItem.TranslatePoint(new Point(0, 0), this);

                double y = draggedItemOrigin.Y + currentPosition.Y - mOrigMousePosition.Y;

                mDragAdorner.SetOffsets(x, y);
            }
        }

        /// <summary>
        /// Changing the value makes two passes: pass 0 clears IsUnderDragCursor on the old item,
        /// and pass 1 stores the new value and sets the flag on it. A null value or an item without
        /// a generated container is skipped, and assigning the same item does nothing.
        /// </summary>
        private ModelBase ItemUnderDragCursor
        {
            get { return mItemUnderDragCursor; }
            set
            {
                if (mItemUnderDragCursor != value)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        if (i == 1)
                        {
                            mItemUnderDragCursor = value;
                        }
                        if (mItemUnderDragCursor != null)
                        {
                            TreeViewItem treeViewItem = GetTreeViewItem(mItemUnderDragCursor);
                            if (treeViewItem != null)
                            {
                                TreeViewItemDragState.SetIsUnderDragCursor(treeViewItem, i == 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both the bounds and the pointer position are taken in the target's own coordinates, so
        /// no translation is needed.
        /// </summary>
        protected bool IsMouseOver(Visual target)
        {
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = MouseUtilities.GetMousePosition(target);
            return bounds.Contains(mousePos);
        }
        /// <summary>
        /// Hit-tests at the current pointer position and walks up to the enclosing node item,
        /// returning that item's header as a NodeBase, or null when no node is under the pointer.
        /// </summary>
        private ModelBase FindItemUnderDragCursor
        {
            get
            {
                Point currentPosition = MouseUtilities.GetMousePosition(this);
                HitTestResult result = VisualTreeHelper.HitTest(this, currentPosition);
                var treeViewItem = FindHitItem(result.VisualHit);
                if (treeViewItem != null)
                    return (NodeBase)treeViewItem.Header;
                else
                    return null;
            }
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // Recorded on every left press, including presses that never become drags.
            mOrigMousePosition = e.GetPosition(this);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // Runs on every pointer move, with or without a button held.
            base.OnMouseMove(e);

            Vector delta = e.GetPosition(this) - mOrigMousePosition;
            if (!mElementBeingDraggedMoved)
            {
                // A drag starts only after the pointer has moved at least 3 pixels on either axis.
                // For example, a delta of (1, 5) starts one. Once movement has begun, the
                // check is skipped until the button is released or a drop happens.
                if (Math.Abs(delta.X) < 3 && Math.Abs(delta.Y) < 3)
                {
                    return;
                }
            }
            mElementBeingDraggedMoved = true;
            // A drag begins only while the left button is down and no drag has started in this
            // gesture. DoDragDrop does not return until the drop or cancel, so the drag event
            // handlers below run inside it.
            if (!mIsDragging && (e.LeftButton == MouseButtonState.Pressed))
            {
                mIsDragging = true;
                // With nothing selected, mIsDragging is still set, so no drag is attempted again
                // until the button is released.
                if (SelectionManager.SelectedItem != null)
                {
                    TreeViewItem treeViewItem = GetTreeViewItem(SelectionManager.SelectedItem);
                    mAdornerLayer = InitializeAdornerLayer(treeViewItem);
                    DragDrop.DoDragDrop(this, SelectionManager.SelectedItem, DragDropEffects.Move);
                }
            }

        }

        /// <summary>
        /// Ends the gesture: both flags are reset so the next press checks the threshold again, and
        /// the drag image is removed.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            mIsDragging = false;
            mElementBeingDraggedMoved = false;
            if (mAdornerLayer != null && mDragAdorner != null)
            {
                mAdornerLayer.Remove(mDragAdorner);
                mDragAdorner = null;
            }
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            // Repositions the image before showing it, so it appears at the pointer rather than at
            // an earlier offset.
            if (null != mDragAdorner && mDragAdorner.Visibility != Visibility.Visible)
            {
                UpdateDragAdornerLocation();
                mDragAdorner.Visibility = Visibility.Visible;
            }
        }
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            // Each DragOver moves the image and updates which item carries the under-cursor mark.
            UpdateDragAdornerLocation();

            ItemUnderDragCursor = FindItemUnderDragCursor;

            // The payload is the dragged PageNode or DirNode itself (see OnPreviewMouseMove), and
            // OnDrop needs a node under the cursor: the dragged node takes that node's place,
            // before it, or after it when moved down among the same siblings.
            if (ItemUnderDragCursor != null &&
                (e.Data.GetDataPresent(typeof(PageNode)) || e.Data.GetDataPresent(typeof(DirNode))))
            {
                e.Effects = DragDropEffects.Move;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        protected override void OnDragLeave(DragEventArgs e)
        {
            base.OnDragLeave(e);
        }
        /// <summary>
        /// Writes the node hierarchy to the console, reading the model tree from Tag; it writes
        /// nothing when Tag holds some other type.
        /// </summary>
        private void PrintTree()
        {
            var tree = this.Tag as SatmonPageEditor.Models.PageTree.PageTree;
            if (tree != null)
            {
                foreach (NodeBase node in tree.Children)
                {
                    PrintSubTree(node, 0);
                }
            }
        }
        /// <summary>
        /// Indents two spaces per level, so a node at level 2 is printed after 4 spaces. Pages end
        /// the recursion, and folders recurse into their children; a NodeBase of any other kind
        /// prints nothing.
        /// </summary>
        private void PrintSubTree(NodeBase node, int level)
        {
            var parent = node.Parent as NodeBase;
            string parentString;
            if (parent != null)
                parentString = " Parent: " + parent.Text;
            else
                parentString = "";

            if (node is PageNode)
            {
                System.Console.WriteLine(new string(' ', 2 * level) + "PageNode: " + node.Text + parentString);
                return;
            }
            else if (node is DirNode)
            {
                System.Console.WriteLine(new string(' ', 2 * level) + "DirNode: " + node.Text + parentString);
                foreach (NodeBase n in node.Children)
                {
                    PrintSubTree(n, level + 1);
                }
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            // State and the drag image are cleared before any checks, so they are reset even when
            // one of the early returns below rejects the drop.
            mIsDragging = false;
            mElementBeingDraggedMoved = false;

            PrintTree();
            if (mAdornerLayer != null && mDragAdorner != null)
            {
                mAdornerLayer.Remove(mDragAdorner);
                mDragAdorner = null;
            }

            if (e.Data.GetDataPresent(typeof(PageNode)))
            {
                PageNode sourceItem = (PageNode)e.Data.GetData(typeof(PageNode));

                // The target is found by hit-testing the drop point, not taken from
                // ItemUnderDragCursor.
                Point currentPosition = e.GetPosition(this);
                HitTestResult result = VisualTreeHelper.HitTest(this, currentPosition);

                TreeViewItem hitTreeViewItem = FindHitItem(result.VisualHit);
                // A drop below the last item hits no node, so nothing is moved.
                if (hitTreeViewItem == null)
                {
                    return;
                }
                var hitItem = (NodeBase)hitTreeViewItem.Header;

                // Dropping a node onto itself changes nothing.
                if (hitItem != sourceItem)
                {
                    // The node is removed from its old position first and then inserted relative
                    // to the target, and both steps go to the controller as one macro command.
                    var commandList = new List<SatmonPageEditor.Commands.ICommand>();
                    commandList.Add(new DeleteNodeCommand(sourceItem));
                    commandList.Add(new InsertNodeCommand(hitItem, sourceItem));
                    Controller.Command = new MacroCommand(commandList);
                    Controller.ExecuteCommand();
                }
            }
            else if (e.Data.GetDataPresent(typeof(DirNode)))
            {
                DirNode sourceItem = (DirNode)e.Data.GetData(typeof(DirNode));

                Point currentPosition = e.GetPosition(this);
                HitTestResult result = VisualTreeHelper.HitTest(this, currentPosition);

                TreeViewItem hitTreeViewItem = FindHitItem(result.VisualHit);
                // A drop below the last item hits no node, so nothing is moved.
                if (hitTreeViewItem == null)
                {
                    return;
                }
                var hitItem = (NodeBase)hitTreeViewItem.Header;

                // A folder dropped inside its own subtree would be cut off from the tree, so that
                // drop is refused.
                for (ModelBase parent = hitItem.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent == sourceItem)
                    {
                        return;
                    }
                }

                // Same delete-then-insert move as for a page, applied only after the ancestor
                // check above has passed.
                if (hitItem != sourceItem)
                {
                    var commandList = new List<SatmonPageEditor.Commands.ICommand>();
                    commandList.Add(new DeleteNodeCommand(sourceItem));
                    commandList.Add(new InsertNodeCommand(hitItem, sourceItem));
                    Controller.Command = new MacroCommand(commandList);
                    Controller.ExecuteCommand();
                }

            }
            PrintTree();

        }

        /// <summary>
        /// Testing starts at the parent of the hit visual and climbs the visual tree until it finds
        /// a TreeViewItem whose Header is a NodeBase. For nested folders this returns the innermost
        /// item, the one the pointer is actually on. It returns null at the visual root or when
        /// given null.
        /// </summary>
        private TreeViewItem FindHitItem(DependencyObject obj)
        {
            if (obj != null)
            {
                var parent = VisualTreeHelper.GetParent(obj);
                TreeViewItem hitItem = parent as TreeViewItem;

                if (hitItem != null && hitItem.Header != null && hitItem.Header is NodeBase)
                {
                    return hitItem;
                }
                return FindHitItem(parent);
            }
            return null;
        }




        /// <summary>
        /// Focuses the tree and finds the node under the pointer. It then builds a new one-entry
        /// menu labelled with that node's text, whose click sends a delete command for that node.
        /// If no node is hit, no menu opens and the event stays unhandled.
        /// </summary>
        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonUp(e);
            Focus();

            Point mousePos = Mouse.GetPosition(this);
            HitTestResult result = VisualTreeHelper.HitTest(this, mousePos);
            TreeViewItem destinationItem = FindHitItem(result.VisualHit);
            if (destinationItem != null)
            {
                mContextMenu = new ContextMenu();
                MenuItem item = new MenuItem();
                item.Header = "Delete node: " + ((NodeBase)destinationItem.Header).Text;
                item.Click += (object sender, RoutedEventArgs args) =>
                {
                    Controller.Command = new DeleteNodeCommand(((NodeBase)destinationItem.Header));
                    Controller.ExecuteCommand();
                };

                mContextMenu.Items.Add(item);
                mContextMenu.IsOpen = true;
                // Marking the event handled stops further routing, so this menu is the only one
                // opened for this click.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only a newly selected NodeBase is passed on; a change to no selection is not forwarded.
        /// The selection manager's SelectedItem later serves as the drag source.
        /// </summary>
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            var node = this.SelectedItem as NodeBase;
            if (node != null)
            {
                SelectionManager.AddItem(node);
            }
        }
    }
    /// <summary>
    /// Attached boolean properties on tree items that default to false. Anything can read them, but
    /// only code in this assembly can set them; IsUnderDragCursor is set by PageTree while a drag
    /// passes over items.
    /// </summary>
    public static class TreeViewItemDragState
    {
        public static readonly DependencyProperty IsBeingDraggedProperty =
            DependencyProperty.RegisterAttached("IsBeingDragged",
            typeof(bool), typeof(TreeViewItemDragState), new UIPropertyMetadata(false));

        public static bool GetIsBeingDragged(TreeViewItem item)
        {
            return (bool)item.GetValue(IsBeingDraggedProperty);
        }

        internal static void SetIsBeingDragged(TreeViewItem item, bool value)
        {
            item.SetValue(IsBeingDraggedProperty, value);
        }

        public static readonly DependencyProperty IsUnderDragCursorProperty =
            DependencyProperty.RegisterAttached("IsUnderDragCursor",
            typeof(bool), typeof(TreeViewItemDragState), new UIPropertyMetadata(false));

        public static bool GetIsUnderDragCursor(TreeViewItem item)
        {
            return (bool)item.GetValue(IsUnderDragCursorProperty);
        }

        internal static void SetIsUnderDragCursor(TreeViewItem item, bool value)
        {
            item.SetValue(IsUnderDragCursorProperty, value);
        }
    }
}
