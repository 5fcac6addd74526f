/*
 * Runs the main editor window. It holds one current page (alphanumeric, procedure, plot or page
 * tree) and, for that page type, swaps in the matching view manager, controller and property
 * panels. Menu commands, keyboard shortcuts and tool choices are routed to them. A project built
 * from the configured database supplies the parameter definitions behind the filterable parameter
 * tree and loads pages from disk. Each path that replaces the page first offers to save a modified
 * page, then clears the modified flag, the undo/redo flags and the controller's command history.
 * Two side panes either float over the page area or dock beside it; this is done by reordering
 * grid layers and adding or removing shared-size columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using Microsoft.Win32;
using WiredPrairie.Utilities;
using SatmonPageEditor;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Models.PageTree;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Models.Procedure;
using SatmonPageEditor.PageTree;
using SatmonPageEditor.PageType;
using SatmonPageEditor.Project;
using SatmonPageEditor.Tools;
using SatmonPageEditor.Tools.Alphanumeric;
using SatmonPageEditor.Tools.Plot;
using SatmonPageEditor.Tools.Procedure;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views;
using SatmonPageEditor.Views.Alphanumeric;
using SatmonPageEditor.Views.Plot;
using SatmonPageEditor.Views.Procedure;
using SatmonPageEditor.Views.PageTree;

namespace SatmonPageEditor
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    /// <summary>
    /// The commands are static, so every window shares the same command objects. Each has a
    /// CanExecute/Executed handler pair further down, and the constructor adds keyboard gestures to
    /// Undo, Redo and the two page checks.
    /// </summary>
    public static RoutedCommand OpenDatabaseCommand = new RoutedCommand();
    public static RoutedCommand OpenDatabaseFromUrlCommand = new RoutedCommand();
    public static RoutedCommand UndoCommand = new RoutedCommand();
    public static RoutedCommand RedoCommand = new RoutedCommand();
    public static RoutedCommand DeselectAllCommand = new RoutedCommand();
    public static RoutedCommand AboutCommand = new RoutedCommand();
    public static RoutedCommand NewANDPageCommand = new RoutedCommand();
    public static RoutedCommand NewProcPageCommand = new RoutedCommand();
    public static RoutedCommand NewTimePlotCommand = new RoutedCommand();
    public static RoutedCommand NewParametricPlotCommand = new RoutedCommand();
    public static RoutedCommand NewPolarPlotCommand = new RoutedCommand();
    public static RoutedCommand CheckPageForInvalidItemsCommand = new RoutedCommand();
    public static RoutedCommand CheckPageForOverlappingItemsCommand = new RoutedCommand();
    public static RoutedCommand OpenPagesFolderCommand = new RoutedCommand();
    public static RoutedCommand ShowManualCommand = new RoutedCommand();
    public static RoutedCommand PlotPreviewCommand = new RoutedCommand();
    public static RoutedCommand CreatePageTreeCommand = new RoutedCommand();
    public static RoutedCommand CreatePageIndexCommand = new RoutedCommand();
    public static RoutedCommand ExportPageIndexAsCSVCommand = new RoutedCommand();
    public static RoutedCommand SelectMoveSelectToolCommand = new RoutedCommand();
    public static RoutedCommand SelectLineToolCommand = new RoutedCommand();
    public static RoutedCommand SelectGraphicalLineToolCommand = new RoutedCommand();
    public static RoutedCommand SelectRectangleToolCommand = new RoutedCommand();
    public static RoutedCommand DeleteUserConfigCommand = new RoutedCommand();
    public static RoutedCommand ChangeDatabasePasswordCommand = new RoutedCommand();
    /// <summary>
    /// Settings singleton: read at startup and written back with Save after each setting the window
    /// changes.
    /// </summary>
    private Config mConfig;
    /// <summary>
    /// Controller for the current page type. It is replaced on every new or open path and receives
    /// undo, redo, delete macros and history clearing.
    /// </summary>
    private ControllerBase mController;
    /// <summary>
    /// The page being edited; replaced by the new-page and open paths, and the target of Save, Save
    /// As and the page checks.
    /// </summary>
    private PageBase mPage;
    /// <summary>
    /// Set false by every new, open and successful save path; a true value makes those paths and
    /// closing offer to save first.
    /// </summary>
    private bool mPageModified;
    /// <summary>
    /// Drives every CanExecute that depends on the kind of page, and the choice of selection
    /// manager and tool id in the handlers.
    /// </summary>
    private PageType.PageType mPageType;
    /// <summary>
    /// Current insert mode, updated only from the combo box selection handler and exposed through
    /// InsertParamMode.
    /// </summary>
    private InsertParamMode mInsertParamMode;
    /// <summary>
    /// Root directory node of the pages folder; its children are the page tree's items source.
    /// </summary>
    private INode mPageRoot;
    /// <summary>
    /// Extra columns put in the "column1" and "column2" shared size groups; in a WPF shared-size
    /// scope they take the width of the pane columns in the same group. DockPane adds them to
    /// layer0 or layer1 and UndockPane removes them, so the page area makes room for docked panes.
    /// </summary>
    private ColumnDefinition column1CloneForLayer0;
    private ColumnDefinition column2CloneForLayer0;
    private ColumnDefinition column2CloneForLayer1;
    /// <summary>
    /// Both stay false until the first page is created or opened; SaveCanExecute and
    /// SaveAsCanExecute report them.
    /// </summary>
    private bool mSaveCanExecute;
    private bool mSaveAsCanExecute;
    /// <summary>
    /// Backing fields for UndoExecute and RedoExecute, which the Undo and Redo CanExecute handlers
    /// read.
    /// </summary>
    private bool mUndoCanExecute;
    private bool mRedoCanExecute;
    /// <summary>
    /// One view manager per page type. The alphanumeric, procedure and plot ones are singletons,
    /// and the page-tree one comes from GetManager; each supplies the controller, view and property
    /// panel for its type.
    /// </summary>
    private SatmonPageEditor.Views.Alphanumeric.ViewManager mANDViewManager;
    private SatmonPageEditor.Views.Procedure.ViewManager mProcViewManager;
    private SatmonPageEditor.Views.Plot.ViewManager mPlotViewManager;
    private SatmonPageEditor.Views.PageTree.ViewManager mPageTreeViewManager;
    /// <summary>
    /// Holds the directory-node and page-node property editors, both added collapsed in the
    /// constructor; it becomes the item properties content only while a page tree is open.
    /// </summary>
    private StackPanel mPageTreeItemPropertiesStackPanel = new StackPanel();
    /// <summary>
    /// Shared tool registry; InitTools fills it and SetCurrentTool picks from it by string id.
    /// </summary>
    private ToolManager mToolManager = ToolManager.Instance;
    private IProject mProject;
    private IDatabase mDatabase;
    /// <summary>
    /// Full parameter set of the current database, kept so that each filter pass starts from all
    /// definitions rather than from the last filtered subset.
    /// </summary>
    private IDictionary<string, IParamDef> mParamDefs;
    /// <summary>
    /// Splash screen shown during startup; cleared to null once closed, so later visibility changes
    /// skip it.
    /// </summary>
    private Splashing mSplasher;

    /// <summary>
    /// Raised by PlotPreviewExecuted; the window itself does nothing else for a plot preview.
    /// </summary>
    public event PlotPreviewHandler OnPlotPreview;

    /// <summary>
    /// Current database; it changes whenever another database or URL is opened.
    /// </summary>
    public IDatabase Database
    {
      get
      {
        return this.mDatabase;
      }
    }

    /// <summary>
    /// The public setter lets other code enable Undo; every new and open path resets it to false.
    /// </summary>
    public bool UndoExecute
    {
      get
      {
        return this.mUndoCanExecute;
      }
      set
      {
        this.mUndoCanExecute = value;
      }
    }

    /// <summary>
    /// Same role as UndoExecute, for Redo.
    /// </summary>
    public bool RedoExecute
    {
      get
      {
        return this.mRedoCanExecute;
      }
      set
      {
        this.mRedoCanExecute = value;
      }
    }

    public PageBase Page
    {
      get
      {
        return this.mPage;
      }
    }

    /// <summary>
    /// Public so other code can flag the page as edited; the save prompts read it.
    /// </summary>
    public bool PageModified
    {
      get
      {
        return this.mPageModified;
      }
      set
      {
        this.mPageModified = value;
      }
    }

    public PageType.PageType PageType
    {
      get
      {
        return this.mPageType;
      }
    }

    public InsertParamMode InsertParamMode
    {
      get
      {
        return this.mInsertParamMode;
      }
    }

    /// <summary>
    /// Exposes the item properties expander whose content tools and page types replace.
    /// </summary>
    public Expander ItemPropertiesExpander
    {
      get
      {
        return this.itemPropertiesExpander;
      }
    }

    /// <summary>
    /// Order matters here. The project and parameter tree load first, and the view managers are
    /// fetched before InitTools hands them to the tools. The ToolChanged handler is attached before
    /// the first SetCurrentTool, so the item properties expander receives a widget. A blank
    /// alphanumeric page is created last.
    /// </summary>
    public MainWindow(Splashing splasher)
    {
      this.InitializeComponent();
      this.mConfig = Config.Instance;
      this.mSplasher = splasher;
      this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.MainWindow_IsVisibleChanged);
      // Per-user folder under local application data; it is created when missing so the
      // recent-file list has somewhere to persist.
      string userFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DalleRia\\SatmonPageEditor");
      if (!Directory.Exists(userFolder))
        Directory.CreateDirectory(userFolder);
      this.RecentFileList.UseXmlPersister(Path.Combine(userFolder, "RecentFiles.xml"));
      // A recent-file menu click goes through OpenPage, which offers to save a modified page
      // before loading.
      this.RecentFileList.MenuClick += (sender, e) => this.OpenPage(new Uri(e.Filepath));
      // Selecting the stored mode raises SelectionChanged, which sets mInsertParamMode. Because
      // the result equals the stored default, nothing is saved.
      this.SetInsertParamModeComboBox(this.mConfig.DefaultInsertMode);
      string databaseFilename = this.mConfig.DatabaseFilename;
      ProjectFactory projectFactory = ProjectFactory.Instance;
      // If the configured database cannot be loaded at startup, the error is dropped and the
      // window opens with a Default project and an empty database, as with no database configured.
      try
      {
        this.mProject = projectFactory.CreateProject(databaseFilename);
        this.mDatabase = this.mProject.Database;
        this.mParamDefs = this.mDatabase.ParamDefs;
        // A null filter shows every parameter, with nodes not forced open.
        this.FillParameterTree(this.mParamDefs, null);
        this.parametersExpander.IsExpanded = true;
        // The pages folder is loaded only when a non-empty page root is stored.
        if (this.mConfig.PageRoot != string.Empty)
          this.FillPageTree(this.mConfig.PageRoot);
      }
      catch (Exception)
      {
        // The null check keeps a project that did load when a later step, such as filling the
        // parameter or page tree, threw.
        if (this.mProject == null)
        {
          this.mProject = projectFactory.CreateProject(string.Empty);
          this.mDatabase = this.mProject.Database;
          this.mParamDefs = this.mDatabase.ParamDefs;
        }
      }
      // The view managers must exist before InitTools, which passes them to each tool.
      this.mANDViewManager = SatmonPageEditor.Views.Alphanumeric.ViewManager.Instance;
      this.mProcViewManager = SatmonPageEditor.Views.Procedure.ViewManager.Instance;
      this.mPlotViewManager = SatmonPageEditor.Views.Plot.ViewManager.Instance;
      this.mPageTreeViewManager = SatmonPageEditor.Views.PageTree.ViewManager.GetManager();
      // Both node editors start collapsed and live in one stack panel, so showing a page tree
      // needs only a content swap.
      this.mPageTreeViewManager.DirNodeProperties.Visibility = Visibility.Collapsed;
      this.mPageTreeItemPropertiesStackPanel.Children.Add(this.mPageTreeViewManager.DirNodeProperties);
      this.mPageTreeViewManager.PageNodeProperties.Visibility = Visibility.Collapsed;
      this.mPageTreeItemPropertiesStackPanel.Children.Add(this.mPageTreeViewManager.PageNodeProperties);
      // Each clone joins a shared size group so that, once docked, it matches the width of the
      // pane column with the same group.
      this.column1CloneForLayer0 = new ColumnDefinition();
      this.column1CloneForLayer0.SharedSizeGroup = "column1";
      this.column2CloneForLayer0 = new ColumnDefinition();
      this.column2CloneForLayer0.SharedSizeGroup = "column2";
      this.column2CloneForLayer1 = new ColumnDefinition();
      this.column2CloneForLayer1.SharedSizeGroup = "column2";
      // Gestures are added to the static commands, so Ctrl+Z, Ctrl+Y, F2 and F3 reach the handlers
      // through command routing.
      MainWindow.UndoCommand.InputGestures.Add(new KeyGesture(Key.Z, ModifierKeys.Control));
      MainWindow.RedoCommand.InputGestures.Add(new KeyGesture(Key.Y, ModifierKeys.Control));
      MainWindow.CheckPageForInvalidItemsCommand.InputGestures.Add(new KeyGesture(Key.F2));
      MainWindow.CheckPageForOverlappingItemsCommand.InputGestures.Add(new KeyGesture(Key.F3));
      this.parametersExpander.Header = UserInterfaceUtils.CreateHeader("Parameters");
      // Simulating a hover first makes layer1 visible and topmost; the pin click then docks pane
      // 1, because its side button is still visible.
      this.pane1Button_MouseEnter(null, null);
      this.pane1Pin_Click(null, null);
      // Pane 2 holds the pages tree, so it is docked at startup only when a pages folder is
      // configured.
      if (this.mConfig.PageRoot != string.Empty)
      {
        this.pane2Button_MouseEnter(null, null);
        this.pane2Pin_Click(null, null);
      }
      // Tools are registered before the first SetCurrentTool; an unregistered id would have
      // nothing to select.
      this.InitTools();
      this.mToolManager.ToolChanged += new ToolChangedHandler(this.mToolManager_ToolChanged);
      this.mToolManager.SetCurrentTool("and_move_select_tool");
      // Creates the initial blank alphanumeric page. mPageModified is still false, so no save
      // prompt appears.
      this.NewANDPageExecuted(null, null);
    }

    /// <summary>
    /// Ignores its argument and reads CurrentTool, putting that tool's widget into the item
    /// properties expander.
    /// </summary>
    private void mToolManager_ToolChanged(ITool tool)
    {
      this.itemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Item Properties");
      this.itemPropertiesExpander.Content = this.mToolManager.CurrentTool.Widget;
    }

    /// <summary>
    /// Registers six tools under string ids. The ids must match the literals used in SetCurrentTool
    /// and the Select*Executed handlers. The alphanumeric tools get the alphanumeric view manager,
    /// and each move/select tool gets its own page type's manager.
    /// </summary>
    private void InitTools()
    {
      this.mToolManager.Add(new SatmonPageEditor.Tools.Alphanumeric.MoveSelectTool("Move + Select Tool", "Moves and selects items", "and_move_select_tool", this.mANDViewManager));
      this.mToolManager.Add(new LineTool("Line Tool", "Draws lines on alphanumeric pages", "and_line_tool", this.mANDViewManager));
      this.mToolManager.Add(new GraphicalLineTool("Graphical Line Tool", "Draws lines on alphanumeric pages", "and_graphical_line_tool", this.mANDViewManager));
      this.mToolManager.Add(new RectangleTool("Rectangle Tool", "Draw rectangles on alphanumeric pages", "and_rectangle_tool", this.mANDViewManager));
      this.mToolManager.Add(new SatmonPageEditor.Tools.Procedure.MoveSelectTool("Move + Select Tool", "Moves and selects items", "proc_move_select_tool", this.mProcViewManager));
      this.mToolManager.Add(new SatmonPageEditor.Tools.Plot.MoveSelectTool("Move + Select Tool", "Moves and selects items", "plot_move_select_tool", this.mPlotViewManager));
    }

    private void OpenDatabaseCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void OpenDatabaseExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The executable's directory is both the dialog's starting folder and the base for a
      // relative stored path.
      string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.InitialDirectory = directoryName;
      // ShowDialog returns a nullable bool; comparing with true treats both false and null as
      // cancel.
      if (openFileDialog.ShowDialog() != true)
        return;
      string fileName = openFileDialog.FileName;
      // The new project and parameter tree replace the old ones; the page currently open is left
      // as it is.
      this.mProject = ProjectFactory.Instance.CreateProject(fileName);
      this.mDatabase = this.mProject.Database;
      this.mParamDefs = this.mDatabase.ParamDefs;
      this.FillParameterTree(this.mParamDefs, null);
      this.parametersExpander.IsExpanded = true;
      // With the relative option set, the stored filename is relative to the executable's
      // directory. At the next startup the constructor passes it to CreateProject unchanged.
      if (this.mConfig.SaveRelativeDatabaseFilename)
      {
        this.mConfig.DatabaseFilename = PathUtils.RelativePath(directoryName, openFileDialog.FileName);
      }
      else
        this.mConfig.DatabaseFilename = openFileDialog.FileName;
      this.mConfig.Save();
    }

    private void OpenDatabaseFromUrlCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void OpenDatabaseFromUrlExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      OpenDatabaseFromUrlDialog databaseFromUrlDialog = new OpenDatabaseFromUrlDialog();
      if (databaseFromUrlDialog.ShowDialog() != true)
        return;
      // The URL text goes to the same CreateProject call as a file path and is stored as
      // DatabaseFilename, so the next startup reopens it from the URL.
      string url = databaseFromUrlDialog.textBoxUrl.Text;
      this.mProject = ProjectFactory.Instance.CreateProject(url);
      this.mDatabase = this.mProject.Database;
      this.mParamDefs = this.mDatabase.ParamDefs;
      this.FillParameterTree(this.mParamDefs, null);
      this.parametersExpander.IsExpanded = true;
      this.mConfig.DatabaseFilename = url;
      this.mConfig.Save();
    }

    private void NewANDPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Also called by the constructor with null arguments. A prompt appears only when the page is
    /// modified, and answering Cancel leaves the current page in place.
    /// </summary>
    private void NewANDPageExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.mPageModified && this.ShowSaveMessageBox() == MessageBoxResult.Cancel)
        return;
      this.pagePropertiesExpander.Focus();
      this.mPageType = SatmonPageEditor.PageType.PageType.Alphanumeric;
      this.mPage = new SatmonPageEditor.Models.Alphanumeric.Page();
      this.mPage.Init(this.mConfig);
      this.Title = "Satmon Page Editor - " + this.mPage.Title;
      // Alphanumeric pages use the drag canvas with automatic vertical scrolling; procedure pages
      // and page trees disable vertical scrolling.
      this.mScrollViewer.Content = this.mANDViewManager.DragCanvas;
      this.mScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
      this.mController = this.mANDViewManager.Controller;
      // Builds the on-screen view from the new page model; the property panel is then pointed at
      // the same page instance.
      this.mController.CreateView(this.mPage);
      this.mANDViewManager.PageProperties.ANDPage = (SatmonPageEditor.Models.Alphanumeric.Page) this.mPage;
      this.pagePropertiesExpander.Header = UserInterfaceUtils.CreateHeader("AND Page Properties");
      this.pagePropertiesExpander.Content = this.mANDViewManager.PageProperties;
      this.mSaveCanExecute = true;
      this.mSaveAsCanExecute = true;
      // A fresh page starts unmodified with an empty undo history. The other new-page and open
      // paths repeat this reset.
      this.mPageModified = false;
      this.UndoExecute = false;
      this.RedoExecute = false;
      this.mController.ClearCommandHistory();
      // The insert-parameter-mode combo box is enabled only for alphanumeric pages.
      this.EnableInsertParamButtons(true);
      // Also ticks the move/select toolbar button and selects the alphanumeric move/select tool.
      this.SetCurrentTool("and_move_select_tool");
    }

    private void NewProcPageCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Same sequence as a new alphanumeric page, with the procedure view manager, a wrap panel
    /// instead of the canvas and the procedure move/select tool.
    /// </summary>
    private void NewProcPageExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.mPageModified && this.ShowSaveMessageBox() == MessageBoxResult.Cancel)
        return;
      this.pagePropertiesExpander.Focus();
      this.mPageType = SatmonPageEditor.PageType.PageType.Procedure;
      this.mPage = new SatmonPageEditor.Models.Procedure.Page();
      this.mPage.Init(this.mConfig);
      this.Title = "Satmon Page Editor - " + this.mPage.Title;
      this.mScrollViewer.Content = this.mProcViewManager.DragWrapPanel;
      this.mScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
      this.mController = this.mProcViewManager.Controller;
      this.mProcViewManager.Controller.CreateView(this.mPage);
      this.mProcViewManager.PageProperties.ProcPage = (SatmonPageEditor.Models.Procedure.Page) this.mPage;
      this.pagePropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Procedure Page Properties");
      this.pagePropertiesExpander.Content = this.mProcViewManager.PageProperties;
      this.mSaveCanExecute = true;
      this.mSaveAsCanExecute = true;
      this.mPageModified = false;
      this.UndoExecute = false;
      this.RedoExecute = false;
      this.mController.ClearCommandHistory();
      this.EnableInsertParamButtons(false);
      this.SetCurrentTool("proc_move_select_tool");
    }

    private void NewTimePlotCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// The time, parametric and polar plot paths differ only in the child added at the start. Each
    /// sets the page type to Lineplot and uses the shared plot view manager.
    /// </summary>
    private void NewTimePlotExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.mPageModified && this.ShowSaveMessageBox() == MessageBoxResult.Cancel)
        return;
      this.pagePropertiesExpander.Focus();
      this.mPageType = SatmonPageEditor.PageType.PageType.Lineplot;
      this.mPage = new SatmonPageEditor.Models.Plot.Page();
      this.mPage.Init(this.mConfig);
      // The new plot page starts with one time plot child, added before the view is created so the
      // view includes it.
      this.mPage.AddChild(new TimePlot());
      this.Title = "Satmon Page Editor - " + this.mPage.Title;
      this.mScrollViewer.Content = this.mPlotViewManager.PlotPagePanel;
      this.mController = this.mPlotViewManager.Controller;
      this.mPlotViewManager.Controller.CreateView(this.mPage);
      this.mPlotViewManager.PageProperties.PlotPage = (SatmonPageEditor.Models.Plot.Page) this.mPage;
      this.pagePropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Plot Page Properties");
      this.pagePropertiesExpander.Content = this.mPlotViewManager.PageProperties;
      this.mSaveCanExecute = true;
      this.mSaveAsCanExecute = true;
      this.mPageModified = false;
      this.UndoExecute = false;
      this.RedoExecute = false;
      this.mController.ClearCommandHistory();
      this.EnableInsertParamButtons(false);
      this.SetCurrentTool("plot_move_select_tool");
    }

    private void NewParametricPlotCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void NewParametricPlotExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.mPageModified && this.ShowSaveMessageBox() == MessageBoxResult.Cancel)
        return;
      this.pagePropertiesExpander.Focus();
      this.mPageType = SatmonPageEditor.PageType.PageType.Lineplot;
      this.mPage = new SatmonPageEditor.Models.Plot.Page();
      this.mPage.Init(this.mConfig);
      // Here the child is a parametric plot.
      this.mPage.AddChild(new ParametricPlot());
      this.Title = "Satmon Page Editor - " + this.mPage.Title;
      this.mScrollViewer.Content = this.mPlotViewManager.PlotPagePanel;
      this.mController = this.mPlotViewManager.Controller;
      this.mPlotViewManager.Controller.CreateView(this.mPage);
      this.mPlotViewManager.PageProperties.PlotPage = (SatmonPageEditor.Models.Plot.Page) this.mPage;
      this.pagePropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Plot Page Properties");
      this.pagePropertiesExpander.Content = this.mPlotViewManager.PageProperties;
      this.mSaveCanExecute = true;
      this.mSaveAsCanExecute = true;
      this.mPageModified = false;
      this.UndoExecute = false;
      this.RedoExecute = false;
      this.mController.ClearCommandHistory();
      this.EnableInsertParamButtons(false);
      this.SetCurrentTool("plot_move_select_tool");
    }

    private void NewPolarPlotCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void NewPolarPlotExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.mPageModified && this.ShowSaveMessageBox() == MessageBoxResult.Cancel)
        return;
      this.pagePropertiesExpander.Focus();
      this.mPageType = SatmonPageEditor.PageType.PageType.Lineplot;
      this.mPage = new SatmonPageEditor.Models.Plot.Page();
      this.mPage.Init(this.mConfig);
      // Here the child is a polar plot.
      this.mPage.AddChild(new PolarPlot());
      this.Title = "Satmon Page Editor - " + this.mPage.Title;
      this.mScrollViewer.Content = this.mPlotViewManager.PlotPagePanel;
      this.mController = this.mPlotViewManager.Controller;
      this.mPlotViewManager.Controller.CreateView(this.mPage);
      this.mPlotViewManager.PageProperties.PlotPage = (SatmonPageEditor.Models.Plot.Page) this.mPage;
      this.pagePropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Plot Page Properties");
      this.pagePropertiesExpander.Content = this.mPlotViewManager.PageProperties;
      this.mSaveCanExecute = true;
      this.mSaveAsCanExecute = true;
      this.mPageModified = false;
      this.UndoExecute = false;
      this.RedoExecute = false;
      this.mController.ClearCommandHistory();
      this.EnableInsertParamButtons(false);
      this.SetCurrentTool("plot_move_select_tool");
    }

    private void OpenCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// The dialog opens on "page" with an .xml filter, and the chosen file is passed to OpenPage as
    /// a file URI.
    /// </summary>
    private void OpenExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.mPageModified && this.ShowSaveMessageBox() == MessageBoxResult.Cancel)
        return;
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.FileName = "page";
      openFileDialog.DefaultExt = ".xml";
      openFileDialog.Filter = "Satmon Page File (.xml)|*.xml";
      if (openFileDialog.ShowDialog() != true)
        return;
      Uri uri = new Uri(openFileDialog.FileName);
      // The save question has already been answered here. Clearing the flag stops OpenPage from
      // asking again, even when the answer was No.
      this.mPageModified = false;
      this.OpenPage(uri);
    }

    /// <summary>
    /// Shared by the Open command, the recent-file menu and page-tree double-clicks. LoadPage
    /// returns null for a file it does not recognise, and the current page then stays open.
    /// </summary>
    public void OpenPage(Uri uri)
    {
      if (this.mPageModified && this.ShowSaveMessageBox() == MessageBoxResult.Cancel)
        return;
      this.pagePropertiesExpander.Focus();
      PageBase pageBase = this.mProject.LoadPage(uri);
      if (pageBase == null)
      {
        MessageBox.Show("Not a Satmon alphanumeric, lineplot or procedure page!", "Open Page", MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      else
      {
        this.mPage = pageBase;
        // Each branch wires the view manager of the loaded page's type, records the file in the
        // recent list and sets mPageType from the page itself.
        switch (this.mPage.Type)
        {
          case SatmonPageEditor.PageType.PageType.Alphanumeric:
            this.Title = "Satmon Page Editor - " + this.mPage.Title;
            this.mScrollViewer.Content = this.mANDViewManager.DragCanvas;
            this.mScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.mController = this.mANDViewManager.Controller;
            this.mController.CreateView(this.mPage);
            this.mANDViewManager.PageProperties.ANDPage = (SatmonPageEditor.Models.Alphanumeric.Page) this.mPage;
            this.pagePropertiesExpander.Header = UserInterfaceUtils.CreateHeader("AND Page Properties");
            this.pagePropertiesExpander.Content = this.mANDViewManager.PageProperties;
            this.itemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Item Properties");
            // Collapses any item editors left from the previous page, so none shows stale data
            // until something new is selected.
            if (this.itemPropertiesExpander.Content is StackPanel andItemPanel)
            {
              foreach (UserControl child in andItemPanel.Children)
                child.Visibility = Visibility.Collapsed;
            }
            this.EnableInsertParamButtons(true);
            this.RecentFileList.InsertFile(uri.LocalPath);
            this.mPageType = this.mPage.Type;
            this.SetCurrentTool("and_move_select_tool");
            break;
          case SatmonPageEditor.PageType.PageType.PageTree:
            this.Title = "Satmon Page Editor - " + this.mPage.Title;
            this.mScrollViewer.Content = this.mPageTreeViewManager.PageTree;
            this.mScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.mController = this.mPageTreeViewManager.Controller;
            this.mController.CreateView(this.mPage);
            this.mPageTreeViewManager.PageProperties.PageTree = (SatmonPageEditor.Models.PageTree.PageTree) this.mPage;
            this.pagePropertiesExpander.Content = this.mPageTreeViewManager.PageProperties;
            // A page tree shows node properties instead of item properties, using the stack panel
            // prepared in the constructor.
            this.itemPropertiesExpander.Content = this.mPageTreeItemPropertiesStackPanel;
            this.EnableInsertParamButtons(false);
            this.RecentFileList.InsertFile(uri.LocalPath);
            this.mPageType = this.mPage.Type;
            break;
          case SatmonPageEditor.PageType.PageType.Lineplot:
            this.Title = "Satmon Page Editor - " + this.mPage.Title;
            this.mScrollViewer.Content = this.mPlotViewManager.PlotPagePanel;
            this.mScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.mController = this.mPlotViewManager.Controller;
            this.mController.CreateView(this.mPage);
            this.mPlotViewManager.PageProperties.PlotPage = (SatmonPageEditor.Models.Plot.Page) this.mPage;
            this.pagePropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Plot Page Properties");
            this.pagePropertiesExpander.Content = this.mPlotViewManager.PageProperties;
            this.itemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Item Properties");
            if (this.itemPropertiesExpander.Content is StackPanel plotItemPanel)
            {
              foreach (UserControl child in plotItemPanel.Children)
                child.Visibility = Visibility.Collapsed;
            }
            this.EnableInsertParamButtons(false);
            this.RecentFileList.InsertFile(uri.LocalPath);
            this.mPageType = this.mPage.Type;
            this.SetCurrentTool("plot_move_select_tool");
            break;
          case SatmonPageEditor.PageType.PageType.Procedure:
            this.Title = "Satmon Page Editor - " + this.mPage.Title;
            this.mScrollViewer.Content = this.mProcViewManager.DragWrapPanel;
            this.mScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            this.mController = this.mProcViewManager.Controller;
            this.mProcViewManager.Controller.CreateView(this.mPage);
            this.mProcViewManager.PageProperties.ProcPage = (SatmonPageEditor.Models.Procedure.Page) this.mPage;
            this.pagePropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Procedure Page Properties");
            this.pagePropertiesExpander.Content = this.mProcViewManager.PageProperties;
            this.itemPropertiesExpander.Header = UserInterfaceUtils.CreateHeader("Item Properties");
            if (this.itemPropertiesExpander.Content is StackPanel procItemPanel)
            {
              foreach (UserControl child in procItemPanel.Children)
                child.Visibility = Visibility.Collapsed;
            }
            this.EnableInsertParamButtons(false);
            this.RecentFileList.InsertFile(uri.LocalPath);
            this.mPageType = this.mPage.Type;
            this.SetCurrentTool("proc_move_select_tool");
            break;
          default:
            MessageBox.Show("Not a Satmon alphanumeric or procedure page!", "Open Page", MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }
        // Reached only for a recognised type: the loaded page starts unmodified, with Save enabled
        // and an empty undo history.
        this.mSaveCanExecute = true;
        this.mSaveAsCanExecute = true;
        this.mPageModified = false;
        this.UndoExecute = false;
        this.RedoExecute = false;
        this.mController.ClearCommandHistory();
      }
    }

    private void SaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.mSaveCanExecute;
    }

    /// <summary>
    /// Also called by ShowSaveMessageBox with null arguments. A page with a filename is saved in
    /// place; one without gets a save dialog first.
    /// </summary>
    private void SaveExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.mPage == null)
        return;
      this.pagePropertiesExpander.Focus();
      if (this.mPage.FileName != string.Empty)
      {
        this.mPage.Save();
        this.mPageModified = false;
      }
      else
      {
        // The dialog starts on the page's current filename and offers only the .xml filter.
        SaveFileDialog saveFileDialog = new SaveFileDialog();
        saveFileDialog.FileName = this.mPage.FileName;
        saveFileDialog.DefaultExt = ".xml";
        saveFileDialog.Filter = "Satmon Page File (.xml)|*.xml";
        if (saveFileDialog.ShowDialog() != true)
          return;
        this.mPage.FileName = saveFileDialog.FileName;
        this.mPage.Save();
        // The flag clears only after Save returns. A cancelled dialog leaves it true, and
        // ShowSaveMessageBox reads that as a cancelled save.
        this.mPageModified = false;
        this.RecentFileList.InsertFile(saveFileDialog.FileName);
      }
    }

    private void SaveAsCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.mSaveAsCanExecute;
    }

    /// <summary>
    /// Always asks for a filename. The page keeps the new name, so later Save calls write to that
    /// file.
    /// </summary>
    private void SaveAsExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.mPage == null)
        return;
      this.pagePropertiesExpander.Focus();
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      saveFileDialog.FileName = this.mPage.FileName;
      saveFileDialog.DefaultExt = ".xml";
      saveFileDialog.Filter = "Satmon Page File (.xml)|*.xml";
      if (saveFileDialog.ShowDialog() != true)
        return;
      this.mPage.FileName = saveFileDialog.FileName;
      this.mPage.Save();
      this.mPageModified = false;
      this.RecentFileList.InsertFile(saveFileDialog.FileName);
    }

    private void CloseCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void CloseExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.Close();
    }

    private void PlotPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Plot preview is enabled only for plot pages.
      e.CanExecute = this.mPageType == SatmonPageEditor.PageType.PageType.Lineplot;
    }

    private void PlotPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // With no subscribers the event is null, and the command does nothing.
      if (this.OnPlotPreview == null)
        return;
      this.OnPlotPreview();
    }

    private void UndoCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.UndoExecute;
    }

    private void UndoExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The controller keeps the command history; the flags that enable this command are set
      // elsewhere.
      this.mController.UndoCommand();
    }

    private void RedoCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.RedoExecute;
    }

    private void RedoExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.mController.RedoCommand();
    }

    private void SelectAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Select All is available only on alphanumeric pages, through the canvas manager.
      e.CanExecute = this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric;
    }

    private void SelectAllExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Repeats the CanExecute test, so a direct call on another page type does nothing.
      if (this.mPageType != SatmonPageEditor.PageType.PageType.Alphanumeric)
        return;
      this.mANDViewManager.CanvasManager.SelectAll();
    }

    private void DeselectAllCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Starts disabled and turns on only when the active page type's selection manager holds at
      // least one item; page trees keep it disabled.
      e.CanExecute = false;
      if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
      {
        if (this.mANDViewManager.SelectionManager.SelectedItems.Count <= 0)
          return;
        e.CanExecute = true;
      }
      else if (this.mPageType == SatmonPageEditor.PageType.PageType.Procedure)
      {
        if (this.mProcViewManager.SelectionManager.SelectedItems.Count <= 0)
          return;
        e.CanExecute = true;
      }
      else
      {
        if (this.mPageType != SatmonPageEditor.PageType.PageType.Lineplot || this.mPlotViewManager.SelectionManager.SelectedItems.Count <= 0)
          return;
        e.CanExecute = true;
      }
    }

    private void DeselectAllExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Clears the selection of whichever view manager matches the current page type; page trees
      // are left alone.
      if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
        this.mANDViewManager.SelectionManager.Clear();
      else if (this.mPageType == SatmonPageEditor.PageType.PageType.Procedure)
        this.mProcViewManager.SelectionManager.Clear();
      else
      {
        if (this.mPageType != SatmonPageEditor.PageType.PageType.Lineplot)
          return;
        this.mPlotViewManager.SelectionManager.Clear();
      }
    }

    private void AboutCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void AboutExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      new AboutWindow().ShowDialog();
    }

    private void ShowManualCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void ShowManualExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Looks for a manual PDF next to the executable. UseShellExecute makes the shell open it
      // with the associated viewer rather than trying to run it as a program.
      string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Manual.pdf");
      if (File.Exists(path))
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true });
      else
        MessageBox.Show("Manual file not found");
    }

    private void CheckPageForInvalidItemsCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // The invalid-item check applies to alphanumeric and procedure pages; the overlap check
      // below applies only to alphanumeric pages.
      e.CanExecute = this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric || this.mPageType == SatmonPageEditor.PageType.PageType.Procedure;
    }

    private void CheckPageForInvalidItemsExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The page checks its items against the current database's parameter definitions.
      this.mPage.CheckPageForInvalidItems(this.mParamDefs);
    }

    private void CheckPageForOverlappingItemsCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric;
    }

    private void CheckPageForOverlappingItemsExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.mPage.CheckPageForOverlappingItems();
    }

    private void OpenPagesFolderCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void OpenPagesFolderExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Uses the WinForms folder dialog, starting at the stored page root.
      System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      folderBrowserDialog.SelectedPath = this.mConfig.PageRoot;
      if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        return;
      // The tree is filled before the root is stored, so an exception while reading the folder
      // leaves the stored root unchanged.
      this.FillPageTree(folderBrowserDialog.SelectedPath);
      this.mConfig.PageRoot = folderBrowserDialog.SelectedPath;
      this.mConfig.Save();
    }

    private void CreatePageTreeCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Building a tree, index or CSV needs at least one item in the pages tree; the three
      // CanExecute handlers apply the same test.
      if (this.pageTree.Items != null && this.pageTree.Items.Count > 0)
        e.CanExecute = true;
      else
        e.CanExecute = false;
    }

    private void CreatePageTreeExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      saveFileDialog.FileName = "PageTree.xml";
      saveFileDialog.DefaultExt = ".xml";
      saveFileDialog.Filter = "Satmon Pagetree (.xml)|*.xml";
      if (saveFileDialog.ShowDialog() != true)
        return;
      // PageTreeIterator walks the displayed tree items. The builder also receives the target
      // filename, and the resulting XML document is saved to that same file.
      XmlDocument pageTree = new SatmonPageTreeBuilder(new PageTreeIterator(this.pageTree.Items), saveFileDialog.FileName).CreatePageTree();
      pageTree.Save(saveFileDialog.FileName);
    }

    private void CreatePageIndexCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.pageTree.Items != null && this.pageTree.Items.Count > 0)
        e.CanExecute = true;
      else
        e.CanExecute = false;
    }

    private void CreatePageIndexExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      saveFileDialog.FileName = "PageIndex.xml";
      saveFileDialog.DefaultExt = ".xml";
      saveFileDialog.Filter = "Satmon Pagetree (.xml)|*.xml";
      if (saveFileDialog.ShowDialog() != true)
        return;
      // Same flow as the page tree, with the index builder producing the XML.
      XmlDocument pageIndex = new SatmonPageIndexBuilder(new PageTreeIterator(this.pageTree.Items), saveFileDialog.FileName).CreatePageIndex();
      pageIndex.Save(saveFileDialog.FileName);
    }

    private void ExportPageIndexAsCSVCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.pageTree.Items != null && this.pageTree.Items.Count > 0)
        e.CanExecute = true;
      else
        e.CanExecute = false;
    }

    private void ExportPageIndexAsCSVExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      saveFileDialog.FileName = "PageIndex.csv";
      saveFileDialog.DefaultExt = ".csv";
      saveFileDialog.Filter = "Page Index (.csv)|*.csv";
      if (saveFileDialog.ShowDialog() != true)
        return;
      // The CSV builder writes the file itself, so no document is returned here.
      new CSVPageIndexBuilder(new PageTreeIterator(this.pageTree.Items)).CreateCSVIndex(saveFileDialog.FileName);
    }

    private void SelectMoveSelectToolCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // Move/select exists for alphanumeric, procedure and plot pages, so only page trees disable
      // it.
      if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric || this.mPageType == SatmonPageEditor.PageType.PageType.Procedure || this.mPageType == SatmonPageEditor.PageType.PageType.Lineplot)
        e.CanExecute = true;
      else
        e.CanExecute = false;
    }

    private void SelectMoveSelectToolExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Chooses the move/select tool id that matches the current page type.
      if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
        this.mToolManager.SetCurrentTool("and_move_select_tool");
      else if (this.mPageType == SatmonPageEditor.PageType.PageType.Procedure)
        this.mToolManager.SetCurrentTool("proc_move_select_tool");
      else
      {
        if (this.mPageType != SatmonPageEditor.PageType.PageType.Lineplot)
          return;
        this.mToolManager.SetCurrentTool("plot_move_select_tool");
      }
    }

    private void SelectLineToolCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
        e.CanExecute = true;
      else
        e.CanExecute = false;
    }

    private void SelectLineToolExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // This handler has no page-type check; only its CanExecute limits it to alphanumeric pages.
      // The graphical line and rectangle handlers work the same way.
      this.mToolManager.SetCurrentTool("and_line_tool");
    }

    private void SelectGraphicalLineToolCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
        e.CanExecute = true;
      else
        e.CanExecute = false;
    }

    private void SelectGraphicalLineToolExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.mToolManager.SetCurrentTool("and_graphical_line_tool");
    }

    private void SelectRectangleToolCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
        e.CanExecute = true;
      else
        e.CanExecute = false;
    }

    private void SelectRectangleToolExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.mToolManager.SetCurrentTool("and_rectangle_tool");
    }

    private void DeleteUserConfigCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void DeleteUserConfigExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Nothing is deleted unless the user answers Yes.
      if (MessageBox.Show("Are you sure you want to delete the user config?", "Delete User Config", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
        return;
      string path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DalleRia\\SatmonPageEditor"), "SatmonPageEditor.config.xml");
      // File.Delete does not throw when the file is already missing.
      File.Delete(path);
    }

    private void ChangeDatabasePasswordCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void ChangeDatabasePasswordExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      ChangeDatabasePasswordDialog databasePasswordDialog = new ChangeDatabasePasswordDialog();
      if (databasePasswordDialog.ShowDialog() != true)
        return;
      string password = databasePasswordDialog.textBoxPassword.Password;
      // The password is stored in the settings and saved; the database already open is not
      // reopened here.
      this.mConfig.DatabasePassword = password;
      this.mConfig.Save();
    }

    /// <summary>
    /// Rebuilds the parameter tree from the given definitions, optionally keeping only those whose
    /// tree display string passes the filter.
    /// </summary>
    private void FillParameterTree(
      IDictionary<string, IParamDef> paramDefs,
      Predicate<string> filter)
    {
      // Nodes are forced open only for a small, genuinely reduced result, so a broad filter does
      // not expand a huge tree.
      bool openAll = false;
      if (filter != null)
      {
        SortedDictionary<string, IParamDef> filteredParamDefs = new SortedDictionary<string, IParamDef>();
        foreach (string key in paramDefs.Keys)
        {
          // The filter sees the database's display string for each parameter, not the raw
          // dictionary key.
          string parameterDisplayStringForTree = this.mDatabase.GetParameterDisplayStringForTree(key);
          if (filter(parameterDisplayStringForTree))
            filteredParamDefs.Add(key, paramDefs[key]);
        }
        // For example, if 40 of 10,000 parameters match, openAll becomes true. If 300 match, or
        // all 10,000, it stays false.
        if (filteredParamDefs.Count < paramDefs.Count && filteredParamDefs.Count < 250)
          openAll = true;
        paramDefs = filteredParamDefs;
      }
      // The database builds the directory nodes into the tree control, so the grouping of
      // parameters is decided there.
      this.mDatabase.CreateDirNodes(paramDefs, this.parameterTree, openAll);
      this.parameterTree.BringIntoView();
    }

    /// <summary>
    /// Replaces the whole pages tree with a new root node for the directory; the tree's items are
    /// that root's children.
    /// </summary>
    public void FillPageTree(string directory)
    {
      this.mPageRoot = new SatmonPageEditor.PageTree.DirNode(this.mProject, new DirectoryInfo(directory));
      this.pageTree.ItemsSource = this.mPageRoot.Children;
    }

    /// <summary>
    /// Attached once in the XAML, so a double-click opens the page once however often the pages
    /// folder changes.
    /// </summary>
    private void pageTree_MouseDoubleClick(object sender, MouseButtonEventArgs args)
    {
      // Only double-clicks on the tree itself with a file node selected open a page; directory
      // nodes are ignored.
      if (sender != this.pageTree || !(this.pageTree.SelectedItem is FileNode selectedItem))
        return;
      Uri uri = new Uri(selectedItem.FullName);
      this.OpenPage(uri);
    }

    /// <summary>
    /// Handles Delete, Ctrl+C and Ctrl+X at window level during the preview phase. The key is not
    /// marked handled, so it still routes on afterwards.
    /// </summary>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      base.OnPreviewKeyDown(e);
      // Keys typed into the editor's own text box are left alone, so Delete and the clipboard
      // shortcuts edit the text. This is an exact type match, so subclasses are not excluded.
      if (e.OriginalSource.GetType() == typeof (SatmonPageEditor.Views.MyTextBox))
        return;
      if (e.Key == Key.Delete)
      {
        if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
        {
          // One delete command per selected item, wrapped in a single macro, so one undo restores
          // the whole selection. An empty selection yields an empty macro.
          List<SatmonPageEditor.Commands.ICommand> commandList = new List<SatmonPageEditor.Commands.ICommand>();
          foreach (FrameworkElement selectedItem in this.mANDViewManager.SelectionManager.SelectedItems)
          {
            SatmonPageEditor.Commands.ICommand deleteItemCommand = new SatmonPageEditor.Commands.Alphanumeric.DeleteItemCommand(this.mANDViewManager.CanvasManager, (SatmonPageEditor.Models.Alphanumeric.Page) this.mPage, selectedItem);
            commandList.Add(deleteItemCommand);
          }
          this.mController.Command = new MacroCommand(commandList);
          this.mController.ExecuteCommand();
        }
        else
        {
          // Only procedure pages get here; on plot and page-tree pages Delete does nothing.
          if (this.mPageType != SatmonPageEditor.PageType.PageType.Procedure)
            return;
          List<SatmonPageEditor.Commands.ICommand> commandList = new List<SatmonPageEditor.Commands.ICommand>();
          foreach (ContentControl selectedItem in this.mProcViewManager.SelectionManager.SelectedItems)
          {
            SatmonPageEditor.Commands.ICommand deleteItemCommand = new SatmonPageEditor.Commands.Procedure.DeleteItemCommand((SatmonPageEditor.Models.Procedure.Page) this.mPage, this.mProcViewManager.WrapPanelManager, selectedItem);
            commandList.Add(deleteItemCommand);
          }
          this.mController.Command = new MacroCommand(commandList);
          this.mController.ExecuteCommand();
        }
      }
      else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.C)
      {
        // Modifiers must equal Control exactly, so Ctrl+Shift+C is ignored; plot and page-tree
        // pages are ignored too.
        if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
          this.mANDViewManager.DragCanvas.Copy();
        else if (this.mPageType == SatmonPageEditor.PageType.PageType.Procedure)
          this.mProcViewManager.DragWrapPanel.Copy();
      }
      else
      {
        // Any other key, or X with other modifiers, falls through unhandled.
        if (Keyboard.Modifiers != ModifierKeys.Control || e.Key != Key.X)
          return;
        if (this.mPageType == SatmonPageEditor.PageType.PageType.Alphanumeric)
          this.mANDViewManager.DragCanvas.Cut();
        else if (this.mPageType == SatmonPageEditor.PageType.PageType.Procedure)
          this.mProcViewManager.DragWrapPanel.Cut();
      }
    }

    /// <summary>
    /// A collapsed side button means the pane is docked, so the pin undocks it; otherwise the pin
    /// docks it.
    /// </summary>
    public void pane1Pin_Click(object sender, RoutedEventArgs e)
    {
      if (this.pane1Button.Visibility == Visibility.Collapsed)
        this.UndockPane(1);
      else
        this.DockPane(1);
    }

    /// <summary>
    /// Removing and re-adding layer1 makes it the last child of the grid, so it draws above layer0
    /// and layer2. A floating pane 2 is hidden, so only one floating pane shows at a time.
    /// </summary>
    public void pane1Button_MouseEnter(object sender, RoutedEventArgs e)
    {
      this.layer1.Visibility = Visibility.Visible;
      this.parentGrid.Children.Remove(this.layer1);
      this.parentGrid.Children.Add(this.layer1);
      if (this.pane2Button.Visibility != Visibility.Visible)
        return;
      this.layer2.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Moving onto the page area hides whichever panes are floating; docked panes stay visible.
    /// </summary>
    public void layer0_MouseEnter(object sender, RoutedEventArgs e)
    {
      if (this.pane1Button.Visibility == Visibility.Visible)
        this.layer1.Visibility = Visibility.Collapsed;
      if (this.pane2Button.Visibility != Visibility.Visible)
        return;
      this.layer2.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Entering pane 1 hides a floating pane 2, which could otherwise cover it.
    /// </summary>
    public void pane1_MouseEnter(object sender, RoutedEventArgs e)
    {
      if (this.pane2Button.Visibility != Visibility.Visible)
        return;
      this.layer2.Visibility = Visibility.Collapsed;
    }

    public void pane2Pin_Click(object sender, RoutedEventArgs e)
    {
      if (this.pane2Button.Visibility == Visibility.Collapsed)
        this.UndockPane(2);
      else
        this.DockPane(2);
    }

    /// <summary>
    /// Mirror of the pane 1 hover: brings layer2 to the top and hides a floating pane 1.
    /// </summary>
    public void pane2Button_MouseEnter(object sender, RoutedEventArgs e)
    {
      this.layer2.Visibility = Visibility.Visible;
      this.parentGrid.Children.Remove(this.layer2);
      this.parentGrid.Children.Add(this.layer2);
      if (this.pane1Button.Visibility != Visibility.Visible)
        return;
      this.layer1.Visibility = Visibility.Collapsed;
    }

    public void pane2_MouseEnter(object sender, RoutedEventArgs e)
    {
      if (this.pane1Button.Visibility != Visibility.Visible)
        return;
      this.layer1.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Docking hides the pane's side button, shows the upright pin and adds a clone column to
    /// layer0, so the page area leaves room. When both panes end up docked, layer1 also gets the
    /// column2 clone, so pane 1 sits beside pane 2.
    /// </summary>
    public void DockPane(int paneNumber)
    {
      if (paneNumber == 1)
      {
        this.pane1Button.Visibility = Visibility.Collapsed;
        this.pane1PinImage.Source = new BitmapImage(new Uri("Images/pin.gif", UriKind.Relative));
        // Once pane 1 is docked, layer1 gets the column2 clone only if pane 2 is already docked.
        this.layer0.ColumnDefinitions.Add(this.column1CloneForLayer0);
        if (this.pane2Button.Visibility != Visibility.Collapsed)
          return;
        this.layer1.ColumnDefinitions.Add(this.column2CloneForLayer1);
      }
      else
      {
        if (paneNumber != 2)
          return;
        this.pane2Button.Visibility = Visibility.Collapsed;
        this.pane2PinImage.Source = new BitmapImage(new Uri("Images/pin.gif", UriKind.Relative));
        this.layer0.ColumnDefinitions.Add(this.column2CloneForLayer0);
        if (this.pane1Button.Visibility != Visibility.Collapsed)
          return;
        this.layer1.ColumnDefinitions.Add(this.column2CloneForLayer1);
      }
    }

    /// <summary>
    /// Undocking reverses DockPane. It hides the layer, shows the side button and the horizontal
    /// pin, and removes the clone columns. Removing a column that is not present returns false
    /// rather than throwing.
    /// </summary>
    public void UndockPane(int paneNumber)
    {
      if (paneNumber == 1)
      {
        this.layer1.Visibility = Visibility.Collapsed;
        this.pane1Button.Visibility = Visibility.Visible;
        this.pane1PinImage.Source = new BitmapImage(new Uri("Images/pinHorizontal.gif", UriKind.Relative));
        this.layer0.ColumnDefinitions.Remove(this.column1CloneForLayer0);
        this.layer1.ColumnDefinitions.Remove(this.column2CloneForLayer1);
      }
      else
      {
        if (paneNumber != 2)
          return;
        this.layer2.Visibility = Visibility.Collapsed;
        this.pane2Button.Visibility = Visibility.Visible;
        this.pane2PinImage.Source = new BitmapImage(new Uri("Images/pinHorizontal.gif", UriKind.Relative));
        this.layer0.ColumnDefinitions.Remove(this.column2CloneForLayer0);
        this.layer1.ColumnDefinitions.Remove(this.column2CloneForLayer1);
      }
    }

    public MessageBoxResult ShowSaveMessageBox()
    {
      // With no page there is nothing to save; No lets callers go on without a prompt.
      if (this.Page == null)
        return MessageBoxResult.No;
      MessageBoxResult messageBoxResult = MessageBox.Show("Do you want to save changes to " + this.Page.Title + "?", "Satmon Page Editor", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
      // On Yes, the page is saved through the normal Save path before the answer is returned.
      // Callers stop only on Cancel, which is also the answer when that save was cancelled.
      if (messageBoxResult == MessageBoxResult.Yes)
      {
        this.SaveExecuted(null, null);
        if (this.mPageModified)
          return MessageBoxResult.Cancel;
      }
      return messageBoxResult;
    }

    /// <summary>
    /// Closing is cancelable, so answering Cancel to the save prompt keeps the window open.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      if (!this.mPageModified || this.ShowSaveMessageBox() != MessageBoxResult.Cancel)
        return;
      e.Cancel = true;
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      // Enables WinForms visual styles for the WinForms folder dialog used by the pages folder
      // command.
      System.Windows.Forms.Application.EnableVisualStyles();
    }

    /// <summary>
    /// Only the insert mode combo box is affected; the name is broader than what it changes.
    /// </summary>
    private void EnableInsertParamButtons(bool enabled)
    {
      this.insertParameterModeComboBox.IsEnabled = enabled;
    }

    /// <summary>
    /// Rebuilds the parameter tree on every key release, using the lowercased filter text; an empty
    /// filter still runs through the predicate.
    /// </summary>
    private void parameterTreeFilter_KeyUp(object sender, KeyEventArgs e)
    {
      this.FillParameterTree(this.mParamDefs, s =>
      {
        if (this.mDatabase.FilterParameterName(s, this.parameterTreeFilter.Text.ToLower()))
          return true;
        return false;
      });
    }

    private void MainWindow_IsVisibleChanged(
      object sender,
      DependencyPropertyChangedEventArgs e)
    {
      if (this.mSplasher == null)
        return;
      // SystemIdle is the lowest active dispatcher priority, so the splash closes only after
      // pending layout and rendering of the now-visible window.
      this.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new ArgsDelegate0(() =>
      {
        this.mSplasher.Close(this);
        this.mSplasher.Dispose();
        this.mSplasher = null;
      }));
    }

    /// <summary>
    /// Maps each mode to the combo box item with the matching name. The name-to-mode switch in the
    /// selection handler must stay in step with it, and both throw on an unknown value.
    /// </summary>
    private void SetInsertParamModeComboBox(InsertParamMode mode)
    {
      switch (mode)
      {
        case InsertParamMode.Parameter:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_Parameter");
          break;
        case InsertParamMode.ParameterName:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_ParameterName");
          break;
        case InsertParamMode.Description:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_Description");
          break;
        case InsertParamMode.Unit:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_Unit");
          break;
        case InsertParamMode.ParameterNameParameter:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_ParameterNameParameter");
          break;
        case InsertParamMode.ParameterNameDescriptionParameter:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_ParameterNameDescriptionParameter");
          break;
        case InsertParamMode.ParameterNameDescriptionParameterUnit:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_ParameterNameDescriptionParameterUnit");
          break;
        case InsertParamMode.ParameterNameDescriptionUnitParameter:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_ParameterNameDescriptionUnitParameter");
          break;
        case InsertParamMode.ParameterNameParameterUnitDescription:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_ParameterNameParameterUnitDescription");
          break;
        case InsertParamMode.StateIndicator:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_StateIndicator");
          break;
        case InsertParamMode.ParameterNameStateIndicator:
          this.insertParameterModeComboBox.SelectedItem = this.FindComboBoxItem("insertParameterMode_ParameterNameStateIndicator");
          break;
        default:
          throw new Exception("Unknown InsertParameterMode");
      }
    }

    /// <summary>
    /// Returns null when no item has that name; assigning null then clears the combo box selection.
    /// </summary>
    private ComboBoxItem FindComboBoxItem(string name)
    {
      foreach (object obj in this.insertParameterModeComboBox.Items)
      {
        if (obj is ComboBoxItem comboBoxItem && comboBoxItem.Name == name)
          return comboBoxItem;
      }
      return null;
    }

    /// <summary>
    /// A selection that is not a ComboBoxItem is ignored, so mInsertParamMode keeps its previous
    /// value.
    /// </summary>
    private void insertParameterModeComboBox_SelectionChanged(
      object sender,
      SelectionChangedEventArgs e)
    {
      if (!(this.insertParameterModeComboBox.SelectedItem is ComboBoxItem selectedItem))
        return;
      switch (selectedItem.Name)
      {
        case "insertParameterMode_Parameter":
          this.mInsertParamMode = InsertParamMode.Parameter;
          break;
        case "insertParameterMode_ParameterName":
          this.mInsertParamMode = InsertParamMode.ParameterName;
          break;
        case "insertParameterMode_Description":
          this.mInsertParamMode = InsertParamMode.Description;
          break;
        case "insertParameterMode_Unit":
          this.mInsertParamMode = InsertParamMode.Unit;
          break;
        case "insertParameterMode_ParameterNameParameter":
          this.mInsertParamMode = InsertParamMode.ParameterNameParameter;
          break;
        case "insertParameterMode_ParameterNameDescriptionParameter":
          this.mInsertParamMode = InsertParamMode.ParameterNameDescriptionParameter;
          break;
        case "insertParameterMode_ParameterNameDescriptionParameterUnit":
          this.mInsertParamMode = InsertParamMode.ParameterNameDescriptionParameterUnit;
          break;
        case "insertParameterMode_ParameterNameDescriptionUnitParameter":
          this.mInsertParamMode = InsertParamMode.ParameterNameDescriptionUnitParameter;
          break;
        case "insertParameterMode_ParameterNameParameterUnitDescription":
          this.mInsertParamMode = InsertParamMode.ParameterNameParameterUnitDescription;
          break;
        case "insertParameterMode_StateIndicator":
          this.mInsertParamMode = InsertParamMode.StateIndicator;
          break;
        case "insertParameterMode_ParameterNameStateIndicator":
          this.mInsertParamMode = InsertParamMode.ParameterNameStateIndicator;
          break;
        default:
          throw new Exception("Unknown InsertParameterMode");
      }
      // Saves the settings only when the mode differs from the stored default. A user change from
      // Parameter to Unit saves once, while the constructor's initial selection saves nothing.
      if (this.mConfig.DefaultInsertMode == this.mInsertParamMode)
        return;
      this.mConfig.DefaultInsertMode = this.mInsertParamMode;
      this.mConfig.Save();
    }

    /// <summary>
    /// Ticks the matching toolbar toggle button, then selects the tool through the Executed
    /// handler. For the move/select ids, the handler picks the id for the current page type rather
    /// than the id passed in. Unknown ids do nothing.
    /// </summary>
    private void SetCurrentTool(string tool)
    {
      if (tool == "and_move_select_tool" || tool == "proc_move_select_tool" || tool == "plot_move_select_tool")
      {
        this.tool_move_select_button.IsChecked = true;
        this.SelectMoveSelectToolExecuted(null, null);
      }
      else if (tool == "and_line_tool")
      {
        this.tool_line_button.IsChecked = true;
        this.SelectLineToolExecuted(null, null);
      }
      else if (tool == "and_graphical_line_tool")
      {
        this.tool_line_button.IsChecked = true;
        this.SelectGraphicalLineToolExecuted(null, null);
      }
      else
      {
        if (tool != "and_rectangle_tool")
          return;
        this.tool_rectangle_button.IsChecked = true;
        this.SelectRectangleToolExecuted(null, null);
      }
    }

    /// <summary>
    /// Parameterless delegate type; BeginInvoke needs a concrete delegate, not a bare lambda.
    /// </summary>
    private delegate void ArgsDelegate0();

    /// <summary>
    /// Signature of OnPlotPreview subscribers; no arguments are passed.
    /// </summary>
    public delegate void PlotPreviewHandler();
  }
}
