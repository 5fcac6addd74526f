/*
 * Shows the page tree model in the tree control: CreateView stores the model, puts it in the
 * control's Tag and uses its Children as the items source. AddTreeViewItem builds TreeViewItem
 * nodes by hand, recursing through directories. The command overrides only pass through to the
 * shared undo and redo history, with no view rebuild afterwards.
 */
using SatmonPageEditor.Models.PageTree;
using SatmonPageEditor.Views.PageTree;
using System.Windows.Controls;
using System.Windows.Media;

namespace SatmonPageEditor.Controllers
{
    public class PageTreeController : ControllerBase
    {
        private static PageTreeController mController;
        private Models.PageTree.PageTree mPageTree;

        public static PageTreeController Instance
        {
            get
            {
                if(mController == null)
                {
                    mController = new PageTreeController();
                }
                return mController;
            }
        }

        private PageTreeUserControl PageTree
        {
            get
            {
                return ViewManager.GetManager().PageTree;
            }
        }

        private PageTreeController()
        {
        }

        /// <summary>
        /// Create the view of page
        /// </summary>
        /// <param name="page"></param>
        public override void CreateView(Models.PageBase page)
        {
            // Throws InvalidCastException if the page is not a PageTree.
            this.mPageTree = (Models.PageTree.PageTree)page;
            this.PageTree.pageTree.Tag = mPageTree;
            this.PageTree.pageTree.ItemsSource = this.mPageTree.Children;
        }
        /// <summary>
        /// Adds one expanded item under parentItem for a PageNode. For a DirNode it adds one item
        /// and then one for each of its children, depth first and in order. Nodes of any other
        /// exact type add nothing, and a PageNode is always a leaf.
        /// </summary>
        private void AddTreeViewItem(NodeBase nodeBase, TreeViewItem parentItem)
        {
            // PageNode
            if (nodeBase.GetType() == typeof(PageNode))
            {
                PageNode pageNode = (PageNode)nodeBase;
                TreeViewItem item = new TreeViewItem();
                item.Header = pageNode.Text;
                item.Tag = pageNode;
                item.Background = Brushes.White;
                item.IsExpanded = true;
                parentItem.Items.Add(item);
                return;
            }

            // DirNode
            if (nodeBase.GetType() == typeof(DirNode))
            {
                DirNode dirNode = (DirNode)nodeBase;
                TreeViewItem item = new TreeViewItem();
                item.Header = dirNode.Text;
                item.Tag = dirNode;
                item.Background = Brushes.White;
                item.IsExpanded = true;
                parentItem.Items.Add(item);

                // Create a child element
                foreach (NodeBase child in dirNode.Children)
                {
                    AddTreeViewItem(child, item);
                }
            }

        }

        /// <summary>
        /// Unlike PlotController, no view is rebuilt after the base step.
        /// </summary>
        public override void ExecuteCommand()
        {
            base.ExecuteCommand();
        }

        public override void RedoCommand()
        {
            base.RedoCommand();
        }

        public override void UndoCommand()
        {
            base.UndoCommand();
        }

    }
}
