/*
 * Hosts the items of a procedure page in one vertical wrap panel and turns user actions on it into
 * editor commands. Items are ContentControls built by Controller.CreateView with a ProcTextOnly or
 * ProcParam model in Tag, added by drag-and-drop or paste and removed by Cut or Delete. Each
 * change goes to the procedure controller by assigning Controller.Command and then calling
 * ExecuteCommand, with the wrap panel manager passed to the command. A right-click records the
 * clicked child and mouse position for the menu handlers, and mCopiedItem acts as the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace SatmonPageEditor.Views.Procedure
{
    public class DragWrapPanel : WrapPanel
    {
        /// <summary>
        /// Set from outside through LeftMouseButtonDown; while it is true, a right-button release
        /// opens no context menu.
        /// </summary>
        private bool mLeftMouseButtonDown;
        private AdornerLayer mAdornerLayer;
        /// <summary>
        /// Built once in the constructor and reopened on each qualifying right-click.
        /// </summary>
        private ContextMenu mContextMenu = new ContextMenu();
        private MainWindow mMainWindow = null;
        /// <summary>
        /// Direct child under the cursor at the last right-click. It is null when the click landed
        /// on no child, or when that child is not a ContentControl. Delete resets it to null after
        /// use.
        /// </summary>
        private ContentControl mContextMenuItem = null;
        /// <summary>
        /// Right-click position relative to this panel, used by paste to pick the insertion point,
        /// so a paste lands where the menu was opened rather than where the menu entry was clicked.
        /// </summary>
        private Point mContextMenuMousePosition;
        /// <summary>
        /// Clipboard view holding a cloned model; paste clones it again, so the same copy can be
        /// pasted any number of times.
        /// </summary>
        private ContentControl mCopiedItem = null; 

        /// <summary>
        /// Looked up once from the running application and cached; the cast throws if the
        /// application's main window is not a MainWindow.
        /// </summary>
        public MainWindow MainWindow
        {
            get
            {
                if (mMainWindow == null)
                {
                    mMainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
                }
                return mMainWindow;
            }
        }

        /// <summary>
        /// These helpers resolve through ViewManager.Instance on every access instead of keeping
        /// their own references.
        /// </summary>
        private SelectionManager SelectionManager
        {
            get { return ViewManager.Instance.SelectionManager; }
        }
        private SatmonPageEditor.Controllers.ProcController Controller
        {
            get { return ViewManager.Instance.Controller; }
        }
        private ProcWrapPanelManager WrapPanelManager
        {
            get { return ViewManager.Instance.WrapPanelManager; }
        }
        private SatmonPageEditor.UserControls.ProcParamProperties ProcParamProperties
        {
            get { return ViewManager.Instance.ProcParamProperties; }
        }
        private SatmonPageEditor.UserControls.ProcTextOnlyProperties ProcTextOnlyProperties
        {
            get { return ViewManager.Instance.ProcTextOnlyProperties; }
        }

        public AdornerLayer AdornerLayer
        {
            get { return mAdornerLayer; }
            set { mAdornerLayer = value; }
        }

        private static DragWrapPanel mDragWrapPanel;

        /// <summary>
        /// Lazily created single panel; with the constructor private, all callers share this one
        /// instance.
        /// </summary>
        public static DragWrapPanel Instance
        {
            get
            {
                if (mDragWrapPanel == null)
                {
                    mDragWrapPanel = new DragWrapPanel();
                }
                return mDragWrapPanel;
            }
        }

        public bool LeftMouseButtonDown
        {
            get
            {
                return mLeftMouseButtonDown;
            }
            set
            {
                mLeftMouseButtonDown = value;
            }
        }

        /// <summary>
        /// Drag handlers are attached to the Preview (tunnelling) events, so the panel sees drags
        /// over its children before the children do. Items stack vertically and wrap into a new
        /// column when the height runs out. The black background matches the colour
        /// SelectionManager.Clear gives deselected items. The menu reads Cut, Copy, Paste, a
        /// separator, then Delete.
        /// </summary>
        private DragWrapPanel()
        {
            AllowDrop = true;

            this.PreviewDragOver += new DragEventHandler(this.OnDragOver);
            this.PreviewDrop += new DragEventHandler(this.OnDrop);
            this.Focusable = true;
            Background = Brushes.Black;
            this.Orientation = Orientation.Vertical;

            MenuItem cutMenuItem = new MenuItem();
            cutMenuItem.Header = "Cut";
            cutMenuItem.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(this.OnCutClick));
            mContextMenu.Items.Add(cutMenuItem);

            MenuItem copyMenuItem = new MenuItem();
            copyMenuItem.Header = "Copy";
            copyMenuItem.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(this.OnCopyClick));
            mContextMenu.Items.Add(copyMenuItem);

            MenuItem pasteMenuItem = new MenuItem();
            pasteMenuItem.Header = "Paste";
            pasteMenuItem.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(this.OnPasteClick));
            mContextMenu.Items.Add(pasteMenuItem);

            mContextMenu.Items.Add(new Separator());

            MenuItem deleteMenuItem = new MenuItem();
            deleteMenuItem.Header = "Delete";
            deleteMenuItem.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(this.OnDeleteClick));
            mContextMenu.Items.Add(deleteMenuItem);
        }

        /// <summary>
        /// Climbs from depObj towards the root until it meets an element contained in this panel's
        /// Children, using the visual tree for Visual and Visual3D objects and the logical tree
        /// otherwise. For a click on a TextBlock inside a child ContentControl, it passes the
        /// TextBlock, reaches the ContentControl and returns it. If no ancestor is a child, depObj
        /// runs out to null and null is returned; the panel itself never matches, as it is not its
        /// own child.
        /// </summary>
        public UIElement FindWrapPanelChild(DependencyObject depObj)
        {
            while (depObj != null)
            {
                UIElement elem = depObj as UIElement;
                if (elem != null && this.Children.Contains(elem))
                {
                    break;
                }
                if (depObj is System.Windows.Media.Visual || depObj is System.Windows.Media.Media3D.Visual3D)
                {
                    // Ok, it's a Visual, so let the base class Visual do the work and figure out what the parent is
                    depObj = VisualTreeHelper.GetParent(depObj);
                }
                else
                {
                    // Visual can't help us, so try to figure out the parent using the logical tree
                    depObj = LogicalTreeHelper.GetParent(depObj);
                }
            }
            return depObj as UIElement;
        }

        /// <summary>
        /// Nothing opens while LeftMouseButtonDown is true. The position and target are stored
        /// before IsOpen is set because the menu handlers read them later, and the event is marked
        /// handled in both cases.
        /// </summary>
        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonUp(e);

            if (!mLeftMouseButtonDown)
            {
                this.Focus();

                mContextMenuMousePosition = Mouse.GetPosition(this);

                mContextMenuItem = FindWrapPanelChild(e.Source as DependencyObject) as ContentControl;

                mContextMenu.IsOpen = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Searches upward through the visual tree, starting at obj's parent, so obj itself is
        /// never tested. It looks for the nearest Label whose Tag is exactly a ProcTextOnly or
        /// ProcParam; subclasses fail the GetType comparison. Each level recurses once more, and
        /// reaching the root gives null, which IndexOf later turns into -1.
        /// </summary>
        public Label FindHitLabel(DependencyObject obj)
        {
            if (obj != null)
            {
                DependencyObject parentObj = VisualTreeHelper.GetParent(obj);
                Label label = parentObj as Label;
                if (label != null && 
                    label.Tag != null)
                {
                    if (label.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcTextOnly) ||
                        label.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcParam))
                    {
                        return label;
                    }
                }
                return FindHitLabel(parentObj);
            }
            return null;
        }

        private void OnDragOver(object sender, DragEventArgs args)
        {
        }

        private void OnDrop(object sender, DragEventArgs args)
        {
            // Marked handled first, so the drop stops here even when no page is open.
            args.Handled = true;

            if (MainWindow.Page == null)
            {
                // No page, so nothing to do.
                return;
            }

            // Expects the drag data as a List<string>; any other format, or an empty list, changes
            // nothing.
            List<string> droppedItems = args.Data.GetData(typeof(List<string>)) as List<string>;
            if (droppedItems != null && 
                droppedItems.Count > 0)
            {
                // The selection is cleared so that after the drop exactly the new items are
                // selected.
                SelectionManager.Clear();

                List<SatmonPageEditor.Commands.ICommand> droppedCommands = new List<SatmonPageEditor.Commands.ICommand>();
                // One mouse position serves the whole drop, and the commands only run after the
                // loop. As a result every dropped item gets the same index, computed against the
                // children as they were before the drop.
                Point mousePosition = MouseUtilities.GetMousePosition(this);
                foreach (string droppedItem in droppedItems)
                {
                    // The entry "text", in any letter case, makes a text-only field whose Text is
                    // that dropped string. Every other entry is treated as a database key and
                    // turned into a parameter name by GetMnemonic.
                    if (droppedItem.ToLower() == "text")
                    {
                        SatmonPageEditor.Models.Procedure.ProcTextOnly textField = new SatmonPageEditor.Models.Procedure.ProcTextOnly();
                        textField.Text = droppedItem;

                        HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, mousePosition);
                        Label hitLabel = FindHitLabel(hitTestResult.VisualHit);
                        // IndexOf gives -1 when no tagged label was hit.
                        int index = this.Children.IndexOf(hitLabel);

                        // Get the page, so the new TextField can be styled to match it.
                        SatmonPageEditor.Models.PageBase page = MainWindow.Page;
                        ContentControl content = Controller.CreateView(textField,
                                                                       new FontFamily(page.FontName),
                                                                       page.FontSize);
                        // The cast requires MainWindow.Page to be a procedure Page; any other page
                        // type throws InvalidCastException.
                        droppedCommands.Add(new SatmonPageEditor.Commands.Procedure.AddItemCommand(WrapPanelManager, (SatmonPageEditor.Models.Procedure.Page)page,
                                                                                                   content, index));
                        SelectionManager.AddItem(content);
                    }
                    else
                    {
                        SatmonPageEditor.Models.Procedure.ProcParam paramField = new SatmonPageEditor.Models.Procedure.ProcParam();
                        paramField.ParamName = MainWindow.Database.GetMnemonic(droppedItem);

                        HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, mousePosition);
                        Label hitLabel = FindHitLabel(hitTestResult.VisualHit);
                        int index = this.Children.IndexOf(hitLabel);

                        // Get the page, so the new parameter field can be styled to match it.
                        SatmonPageEditor.Models.PageBase page = MainWindow.Page;
                        ContentControl content = Controller.CreateView(paramField,
                                                                       new FontFamily(page.FontName),
                                                                       page.FontSize);
                        droppedCommands.Add(new SatmonPageEditor.Commands.Procedure.AddItemCommand(WrapPanelManager, (SatmonPageEditor.Models.Procedure.Page)page,
                                                                                                   content, index));
                        SelectionManager.AddItem(content);
                    }
                }

                // The whole drop is submitted as one MacroCommand wrapping every AddItemCommand,
                // executed only after all views were built and selected.
                Controller.Command = new SatmonPageEditor.Commands.MacroCommand(droppedCommands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// If the right-clicked item is part of the selection, every selected item is deleted in
        /// one MacroCommand; otherwise only the right-clicked item is deleted. mContextMenuItem is
        /// cleared afterwards, so Delete without a fresh right-click on an item does nothing.
        /// </summary>
        private void OnDeleteClick(object sender, RoutedEventArgs e)
        {
            if (mContextMenuItem != null)
            {
                if (SelectionManager.SelectedItems.Contains(mContextMenuItem))
                {
                    // Delete all the selected items as one Macro command.
                    List<SatmonPageEditor.Commands.ICommand> deleteCommands = new List<SatmonPageEditor.Commands.ICommand>();
                    foreach (ContentControl control in SelectionManager.SelectedItems)
                    {
                        SatmonPageEditor.Commands.ICommand deleteCommand = new SatmonPageEditor.Commands.Procedure.DeleteItemCommand((SatmonPageEditor.Models.Procedure.Page)MainWindow.Page,
                                                                                                                                      WrapPanelManager, control);
                        deleteCommands.Add(deleteCommand);
                    }
                    Controller.Command = new SatmonPageEditor.Commands.MacroCommand(deleteCommands);
                    Controller.ExecuteCommand();
                }
                else
                {
                    Controller.Command = new SatmonPageEditor.Commands.Procedure.DeleteItemCommand((SatmonPageEditor.Models.Procedure.Page)MainWindow.Page,
                                                                                                    WrapPanelManager, mContextMenuItem);
                    Controller.ExecuteCommand();
                }
                mContextMenuItem = null;
            }
        }

        /// <summary>
        /// Copies only the first selected item, index 0, even when several are selected; with no
        /// selection it does nothing.
        /// </summary>
        public void Copy()
        {
            if (SelectionManager.SelectedItems.Count > 0)
            {
                CopyItem(SelectionManager.SelectedItems[0]);
            }
        }

        private void OnCopyClick(object sender, RoutedEventArgs e)
        {
            if (mContextMenuItem != null)
            {
                CopyItem(mContextMenuItem);
            }
        }

        /// <summary>
        /// Builds the clipboard view from a clone of the item's model, styled with the current page
        /// font, so the clipboard has its own model object rather than the original's. A Tag of
        /// neither exact type leaves the previous clipboard content in place.
        /// </summary>
        private void CopyItem(FrameworkElement item)
        {
            if (item.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcTextOnly))
            {
                SatmonPageEditor.Models.Procedure.ProcTextOnly textOnly = (SatmonPageEditor.Models.Procedure.ProcTextOnly)((SatmonPageEditor.Models.Procedure.ProcTextOnly)item.Tag).Clone();
                SatmonPageEditor.Models.PageBase page = MainWindow.Page;
                mCopiedItem = Controller.CreateView(textOnly,
                                                    new FontFamily(page.FontName),
                                                    page.FontSize);
                }
            else if (item.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcParam))
            {
                SatmonPageEditor.Models.Procedure.ProcParam procParam = (SatmonPageEditor.Models.Procedure.ProcParam)((SatmonPageEditor.Models.Procedure.ProcParam)item.Tag).Clone();
                SatmonPageEditor.Models.PageBase page = MainWindow.Page;
                mCopiedItem = Controller.CreateView(procParam,
                                                                new FontFamily(page.FontName),
                                                                page.FontSize);
                }
            }

        private void OnCutClick(object sender, RoutedEventArgs e)
        {
            if (mContextMenuItem != null)
            {
                CutItem(mContextMenuItem);
            }
        }

        /// <summary>
        /// As with Copy, only the first selected item is cut.
        /// </summary>
        public void Cut()
        {
            if (SelectionManager.SelectedItems.Count > 0)
            {
                CutItem(SelectionManager.SelectedItems[0]);
            }
        }

        /// <summary>
        /// Fills the clipboard exactly as CopyItem does, then deletes the original through a
        /// DeleteItemCommand; the delete runs even when the Tag type matched neither branch.
        /// </summary>
        private void CutItem(FrameworkElement item)
        {
            if (item.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcTextOnly))
            {
                SatmonPageEditor.Models.Procedure.ProcTextOnly textOnly = (SatmonPageEditor.Models.Procedure.ProcTextOnly)((SatmonPageEditor.Models.Procedure.ProcTextOnly)item.Tag).Clone();
                SatmonPageEditor.Models.PageBase page = MainWindow.Page;
                mCopiedItem = Controller.CreateView(textOnly,
                                                    new FontFamily(page.FontName),
                                                    page.FontSize);
            }
            else if (item.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcParam))
            {
                SatmonPageEditor.Models.Procedure.ProcParam procParam = (SatmonPageEditor.Models.Procedure.ProcParam)((SatmonPageEditor.Models.Procedure.ProcParam)item.Tag).Clone();
                SatmonPageEditor.Models.PageBase page = MainWindow.Page;
                mCopiedItem = Controller.CreateView(procParam,
                                                    new FontFamily(page.FontName),
                                                    page.FontSize);
            }
            Controller.Command = new SatmonPageEditor.Commands.Procedure.DeleteItemCommand((SatmonPageEditor.Models.Procedure.Page)MainWindow.Page,
                                                                                            WrapPanelManager, item);
            Controller.ExecuteCommand();
        }

        private void OnPasteClick(object sender, RoutedEventArgs e)
        {
            // Nothing happens until something has been copied or cut.
            if (mCopiedItem == null)
            {
                return;
            }

            // The index comes from the stored right-click position: a right-click on the third
            // tagged label gives 2, while one on empty space gives -1.
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, mContextMenuMousePosition);
            Label hitLabel = FindHitLabel(hitTestResult.VisualHit);
            int index = this.Children.IndexOf(hitLabel);

            // Make a copy of the object. 
            ContentControl clonedItem = null;
            // The model is cloned again on every paste, so repeated pastes each get their own
            // model and view while mCopiedItem stays unchanged for the next one.
            if (mCopiedItem.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcTextOnly))
            {
                SatmonPageEditor.Models.Procedure.ProcTextOnly textOnly = (SatmonPageEditor.Models.Procedure.ProcTextOnly)((SatmonPageEditor.Models.Procedure.ProcTextOnly)mCopiedItem.Tag).Clone();
                SatmonPageEditor.Models.PageBase page = MainWindow.Page;
                clonedItem = Controller.CreateView(textOnly,
                                                    new FontFamily(page.FontName),
                                                    page.FontSize);
            }
            else if (mCopiedItem.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcParam))
            {
                SatmonPageEditor.Models.Procedure.ProcParam procParam = (SatmonPageEditor.Models.Procedure.ProcParam)((SatmonPageEditor.Models.Procedure.ProcParam)mCopiedItem.Tag).Clone();
                SatmonPageEditor.Models.PageBase page = MainWindow.Page;
                clonedItem = Controller.CreateView(procParam,
                                                    new FontFamily(page.FontName),
                                                    page.FontSize);
            }

            SatmonPageEditor.Models.PageBase standardPage = MainWindow.Page;
            Controller.Command = new SatmonPageEditor.Commands.Procedure.AddItemCommand(WrapPanelManager,
                                                                    (SatmonPageEditor.Models.Procedure.Page)standardPage,
                                                                    clonedItem, index);
            Controller.ExecuteCommand();
            // Once the add has run, the selection is replaced by the pasted item alone.
            SelectionManager.Clear();
            SelectionManager.AddItem(clonedItem);
        }

        /// <summary>
        /// Compares every child tagged with a ProcParam against each entry in args.InvalidItems and
        /// paints matches red. Children not listed are left as they are, so a red mark stays until
        /// something else, such as the selection manager, sets the background again.
        /// </summary>
        public void OnCheckPageForInvalidItems(object sender, SatmonPageEditor.Models.CheckPageEventArgs args)
        {
            foreach (FrameworkElement child in Children)
            {
                if (child.Tag as SatmonPageEditor.Models.Procedure.ProcParam != null)
                {
                    foreach (SatmonPageEditor.Models.ModelBase model in args.InvalidItems)
                    {
                        if (model as SatmonPageEditor.Models.Procedure.ProcParam != null && 
                            (SatmonPageEditor.Models.Procedure.ProcParam)child.Tag == (SatmonPageEditor.Models.Procedure.ProcParam)model)
                        {
                            ((ContentControl)child).Background = Brushes.Red;
                        }
                    }
                }
            }
        }
    }
}
