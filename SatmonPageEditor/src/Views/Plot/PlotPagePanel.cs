/*
 * Lays out one plot page as a WPF grid and turns mouse and drag input on it into editing commands.
 * Update clears the grid and rebuilds it from a list of plot panels: a ruler column beside each
 * plot, white spacer rows between plots, and a bottom ruler. A right-click builds a context menu
 * that can insert a plot after the one under the cursor, delete a plot or plot line, or open a
 * preview. Dropping a list of strings adds plot lines to the plot under the pointer, placed by
 * height against the existing line rectangles. Every edit is handed to the shared controller as
 * Controller.Command and then run with ExecuteCommand; afterwards the selection is refilled by
 * searching Children for the element whose Tag is the new model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Commands.Plot;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.PlotPreview;
using SatmonPageEditor.UserControls;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Controllers;
using System.Reflection;
using System.IO;
using GALNONIX.Satmon;
using GALNONIX.Satmon.CoreLib;
using Rectangle = System.Windows.Shapes.Rectangle;
using ICommand = SatmonPageEditor.Commands.ICommand;
using Page = SatmonPageEditor.Models.Plot.Page;

namespace SatmonPageEditor.Views.Plot
{
	public class PlotPagePanel : Grid
	{
		#region private data variables

		/// <summary>
		/// Page model being edited, set through PlotPage. Preview and the insert menu items use it
		/// without a null check, so it must be set before they run.
		/// </summary>
		private Page mPlotPage;

		/// <summary>
		/// Backing field for Instance: created on first access and returned on every later one.
		/// </summary>
		static PlotPagePanel mPlotPagePanel;

		#endregion

		#region properties

		public Page PlotPage
		{
			get { return mPlotPage; }
			set { mPlotPage = value; }
		}
		/// <summary>
		/// These properties read through ViewManager.Instance on every call instead of keeping
		/// their own copy.
		/// </summary>
		public TimePlotProperties TimePlotProperties
        {
            get { return ViewManager.Instance.TimePlotProperties; }
		}
		public TimePlotLineProperties TimePlotLineProperties
		{
			get { return ViewManager.Instance.TimePlotLineProperties; }
		}
		public ParametricPlotProperties ParametricPlotProperties
		{
			get { return ViewManager.Instance.ParametricPlotProperties; }
		}
		public ParametricPlotLineProperties ParametricPlotLineProperties
		{
			get { return ViewManager.Instance.ParametricPlotLineProperties; }
		}
		public PolarPlotProperties PolarPlotProperties
		{
			get { return ViewManager.Instance.PolarPlotProperties; }
		}
		public PolarPlotLineProperties PolarPlotLineProperties
		{
			get { return ViewManager.Instance.PolarPlotLineProperties; }
		}
		public SelectionManager SelectionManager { get { return ViewManager.Instance.SelectionManager; } }
		public PlotController Controller { get { return ViewManager.Instance.Controller; } }
		/// <summary>
		/// Assumes the application's main window is a MainWindow; the cast throws for any other
		/// window type.
		/// </summary>
		public MainWindow MainWindow { get { return (MainWindow)Application.Current.MainWindow; } }

		/// <summary>
		/// The constructor is private, so this getter is the only way to obtain the panel.
		/// </summary>
		public static PlotPagePanel Instance
		{
			get
			{
				if (mPlotPagePanel == null)
					mPlotPagePanel = new PlotPagePanel();

				return mPlotPagePanel;
			}
		}
		#endregion

		/// <summary>
		/// Replaced with a new menu on every right-click that lands on a panel child.
		/// </summary>
		ContextMenu mContextMenu = new ContextMenu();

		/// <summary>
		/// Subscribes to MainWindow.OnPlotPreview here, so the main window must exist when Instance
		/// is first read. The Preview drag events tunnel, so this grid sees drops before its child
		/// panels do.
		/// </summary>
		private PlotPagePanel()
		{
			this.AllowDrop = true;
			this.Focusable = true;
            PreviewDragOver += new DragEventHandler(OnDragOver);
            PreviewDrop += new DragEventHandler(OnDrop);

			MainWindow.OnPlotPreview += new MainWindow.PlotPreviewHandler(OnPlotPreview);
		}
        private void OnPlotPreview()
        {
            PreviewForm previewForm = new PreviewForm();

            System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel();
            panel.Dock = System.Windows.Forms.DockStyle.Fill;
            previewForm.Controls.Add(panel);

			// Serializes the current page so the preview renders what is being edited, including
			// unsaved changes.
			MemoryStream pageMemoryStream = mPlotPage.SaveToStream();

			GRDPage page = new GRDPage();
			page.Panel = panel;

			PlotPreviewDatasource datasource = new PlotPreviewDatasource();
			// Absolute path of plot.xml in the folder of the executing assembly, passed as the
			// document URI.
			Uri uri = new Uri(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "plot.xml"));
			// ToArray copies only the written bytes; GetBuffer would also hand over the unused
			// capacity after the XML.
			page.SetSourceDoc(pageMemoryStream.ToArray(), uri, datasource);

            // ShowDialog blocks until the preview is closed, so the form is disposed only after
            // the user has finished with it.
            previewForm.ShowDialog();
            previewForm.Dispose();
        }
		/// <summary>
		/// Rebuilds the grid from scratch; Clear must run first so old panels are detached before
		/// Setup adds them again.
		/// </summary>
		public void Update(List<PlotPanel> plotPanels)
		{
			Clear();
			Setup(plotPanels);
		}
		private void Clear()
		{
			this.ColumnDefinitions.Clear();
			this.RowDefinitions.Clear();
			// Removing the children frees each plot panel from its current parent, since a WPF
			// element can belong to only one panel at a time.
			this.Children.Clear();
		}
		private void Setup(List<PlotPanel> plotPanels)
		{
			// add first column definitions
			ColumnDefinition columnDefinition = new ColumnDefinition();
			// Fixed 30-pixel column that holds the side ruler of each plot.
			columnDefinition.Width = new GridLength(30.0);
			this.ColumnDefinitions.Add(columnDefinition);
			// plot column
			columnDefinition = new ColumnDefinition();
			// The plot column takes all remaining width.
			columnDefinition.Width = new GridLength(1.0, GridUnitType.Star);
			this.ColumnDefinitions.Add(columnDefinition);

			// plot rows
			for (int n = 0; n < plotPanels.Count; n++)
			{
				// add plot row definition
				RowDefinition pRowDefinition = new RowDefinition();
				// Each plot row is star-sized by its RelHeight, so heights are shared
				// proportionally after the fixed rows are taken: RelHeight 1 and 3 give 25% and
				// 75%. The Tag must be a PlotBase or the cast throws.
				double heightPercent = ((PlotBase)plotPanels[n].Tag).RelHeight;
				pRowDefinition.Height = new GridLength(heightPercent, GridUnitType.Star);
				this.RowDefinitions.Add(pRowDefinition);
				// add space row definition
				if (n < plotPanels.Count - 1)
				{
					pRowDefinition = new RowDefinition();
					// Fixed 10-pixel spacer, added only between plots and never after the last
					// one.
					pRowDefinition.Height = new GridLength(10.0);
					this.RowDefinitions.Add(pRowDefinition);
				}
			}
			// last row
			RowDefinition lRowDefinition = new RowDefinition();
			// Fixed 30-pixel row for the bottom ruler.
			lRowDefinition.Height = new GridLength(30.0);
			this.RowDefinitions.Add(lRowDefinition);

			for (int n = 0; n < plotPanels.Count; n++)
			{
				// All three plot types currently get the same kind of Ruler.
				Ruler ruler = null;
				if (plotPanels[n].Tag is TimePlot)
				{
					ruler = new Ruler();
				}
				if (plotPanels[n].Tag is ParametricPlot)
				{
					ruler = new Ruler();
				}
				if (plotPanels[n].Tag is PolarPlot)
				{
					ruler = new Ruler();
				}
				Grid.SetColumn(ruler, 0);
				// Row 2n is the plot row for index n, since each plot row is followed by one
				// spacer row.
				Grid.SetRow(ruler, 2 * n);
				this.Children.Add(ruler);


				Grid.SetColumn(plotPanels[n], 1);
				Grid.SetRow(plotPanels[n], 2 * n);
				this.Children.Add(plotPanels[n]);
				if (n < plotPanels.Count - 1)
				{
					// A white band across both columns fills the spacer row at 2n+1.
					Rectangle r = new Rectangle();
					r.Fill = Brushes.White;
					Grid.SetColumn(r, 0);
					Grid.SetRow(r, 2 * n + 1);
					Grid.SetColumnSpan(r, 2);
					this.Children.Add(r);
				}
			}

			Ruler fRuler = new Ruler();
			Grid.SetColumn(fRuler, 1);
			// The bottom ruler goes in the last row: row 2N-1, or row 0 when there are no plots.
			Grid.SetRow(fRuler, this.RowDefinitions.Count - 1);
			this.Children.Add(fRuler);
		}
		/// <summary>
		/// Where a dropped line should go within a plot's stack of lines. PrevIndex is meaningful
		/// only for BETWEEN; TOP and BOTTOM carry 0.
		/// </summary>
		class PlotLinePosition
		{
			public enum Position
			{
				NONE,
				TOP,
				BOTTOM,
				BETWEEN
			};

			public readonly Position Pos;
			public readonly int PrevIndex;

			public PlotLinePosition(Position pos, int prevIndex)
			{
				Pos = pos;
				PrevIndex = prevIndex;
			}
			/// <summary>
			/// Value equality: two positions are equal when both Pos and PrevIndex match, or when
			/// both are null.
			/// </summary>
			public static bool operator ==(PlotLinePosition lhs, PlotLinePosition rhs)
			{
				// Same instance or both null.
				if (Object.ReferenceEquals(lhs, rhs))
				{
					return true;
				}

				// Check for null on left side.
				if (Object.ReferenceEquals(lhs, null))
				{
					return false;
				}

				// Check for null on right side.
				if (Object.ReferenceEquals(rhs, null))
				{
					return false;
				}


				return (lhs.Pos == rhs.Pos && lhs.PrevIndex == rhs.PrevIndex);
			}
			public static bool operator !=(PlotLinePosition lhs, PlotLinePosition rhs)
			{
				return !(lhs == rhs);
			}
			/// <summary>
			/// Delegates to the == operator, so Equals and == agree.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is PlotLinePosition))
					return false;

				return (this == (PlotLinePosition)obj);
			}
		}
		/// <summary>
		/// Walks up from depObj until it reaches an element that is a direct child of this grid, or
		/// a direct child of a Panel that is itself a direct child here. A click on a line
		/// rectangle inside a PlotPanel returns the rectangle; a click on the panel's own
		/// background returns the PlotPanel. It returns null when the top of the tree is reached.
		/// </summary>
		public UIElement FindPanelChild(DependencyObject depObj)
		{
			while (depObj != null)
			{
				UIElement element = depObj as UIElement;
				if (element != null && this.Children.Contains(element))
					break;

				foreach (var child in this.Children)
				{
					var childPanel = child as Panel;
					if (childPanel != null && element != null && childPanel.Children.Contains(element))
						return depObj as UIElement;
				}

				// Visual and Visual3D nodes are climbed through the visual tree. Other nodes, such
				// as content elements, use the logical tree, because VisualTreeHelper.GetParent
				// accepts only visuals.
				if (depObj is System.Windows.Media.Visual || depObj is System.Windows.Media.Media3D.Visual3D)
					depObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);
				else
					depObj = LogicalTreeHelper.GetParent(depObj);
			}

			return depObj as UIElement;
		}
		/// <summary>
		/// Climbs logical Parent links until it reaches a PlotPanel, and returns null when the
		/// chain ends.
		/// </summary>
		private PlotPanel FindPlotPanel(FrameworkElement elem)
		{
			if (elem is PlotPanel)
				return (PlotPanel)elem;
			if (elem == null)
				return null;

			return FindPlotPanel((FrameworkElement)elem.Parent);
		}
		protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseRightButtonUp(e);

			// Takes keyboard focus so later key input goes to this panel.
			Focus();

			// The click position is captured once, and the menu lambdas close over it, so an
			// inserted plot goes after the plot that was right-clicked, not after whatever lies
			// under the menu item.
			Point mousePosition = Mouse.GetPosition(this);
			FrameworkElement fe = FindPanelChild(e.Source as DependencyObject) as FrameworkElement;
			if (fe != null)
			{
				mContextMenu = new ContextMenu();
				// add time plot
				MenuItem timePlotInsertMenuItem = new MenuItem();
				timePlotInsertMenuItem.Header = "Add Time Plot";
				timePlotInsertMenuItem.Click += (object sender, RoutedEventArgs args) =>
				{
					HitTestResult hit = VisualTreeHelper.HitTest(this, mousePosition);
					PlotBase plotBase = FindPlot(hit.VisualHit);
					if (plotBase != null)
					{
						SelectionManager.Clear();

						// Inserts after the clicked plot: a click on the plot at index 0 puts the
						// new plot at index 1.
						int newIndex = mPlotPage.IndexOfChild(plotBase) + 1;
						TimePlot timePlot = new TimePlot();

						Controller.Command = new InsertPlotCommand(timePlot, mPlotPage, newIndex);
						Controller.ExecuteCommand();

						// Finds the panel created for the new model and selects it.
						foreach (FrameworkElement element in Children)
						{
							PlotPanel panel = element as PlotPanel;
							if (panel != null && ((panel.Tag as ModelBase) == timePlot))
							{
								SelectionManager.AddItem(element);
							}
						}
					}
				};
				
				// add parametric plot
				MenuItem parametricPlotInsertMenuItem = new MenuItem();
				parametricPlotInsertMenuItem.Header = "Add Parametric Plot";
				parametricPlotInsertMenuItem.Click += (object sender, RoutedEventArgs args) =>
				{
					HitTestResult hit = VisualTreeHelper.HitTest(this, mousePosition);
					PlotBase plotBase = FindPlot(hit.VisualHit);
					if (plotBase != null)
					{
						SelectionManager.Clear();

						int newIndex = mPlotPage.IndexOfChild(plotBase) + 1;
						ParametricPlot parametricPlot = new ParametricPlot();

						Controller.Command = new InsertPlotCommand(parametricPlot, mPlotPage, newIndex);
						Controller.ExecuteCommand();

						foreach (FrameworkElement element in Children)
						{
							PlotPanel panel = element as PlotPanel;
							if (panel != null && ((panel.Tag as ModelBase) == parametricPlot))
							{
								SelectionManager.AddItem(element);
							}
						}
					}
				};

				// add polar plot
				MenuItem polarPlotInsertMenuItem = new MenuItem();
				polarPlotInsertMenuItem.Header = "Add Polar Plot";
				polarPlotInsertMenuItem.Click += (object sender, RoutedEventArgs args) =>
				{
					HitTestResult hit = VisualTreeHelper.HitTest(this, mousePosition);
					PlotBase plotBase = FindPlot(hit.VisualHit);
					if (plotBase != null)
					{
						SelectionManager.Clear();

						int newIndex = mPlotPage.IndexOfChild(plotBase) + 1;
						PolarPlot polarPlot = new PolarPlot();

						Controller.Command = new InsertPlotCommand(polarPlot, mPlotPage, newIndex);
						Controller.ExecuteCommand();

						foreach (FrameworkElement element in Children)
						{
							PlotPanel panel = element as PlotPanel;
							if (panel != null && ((panel.Tag as ModelBase) == polarPlot))
							{
								SelectionManager.AddItem(element);
							}
						}
					}
				};

				mContextMenu.Items.Add(timePlotInsertMenuItem);
				mContextMenu.Items.Add(parametricPlotInsertMenuItem);
				mContextMenu.Items.Add(polarPlotInsertMenuItem);

				// delete plot
				if (fe.Tag != null)
				{
					PlotBase plot = fe.Tag as PlotBase;
					// if plot, offer to delete plot
					if (plot != null)
					{
						// Delete is offered only while the page holds more than one plot, so this
						// menu cannot leave a page with no plots.
						if (mPlotPage.Children.Count > 1)
						{
							MenuItem plotDeleteMenuItem = new MenuItem();
							plotDeleteMenuItem.Header = "Delete plot " + plot.Title;
							plotDeleteMenuItem.Click += (object sender, RoutedEventArgs args) =>
							{
								Controller.Command = new DeletePlotCommand(plot);
								Controller.ExecuteCommand();
							};
							mContextMenu.Items.Add(plotDeleteMenuItem);
						}
					}
					// if time plot line, offer to delete plot line
					else if (fe.Tag.GetType() == typeof(TimePlotLine))
					{
						TimePlotLine timePlotLine = (TimePlotLine)fe.Tag;
						MenuItem plotLineDeleteMenuItem = new MenuItem();
						plotLineDeleteMenuItem.Header = "Delete plotline " + timePlotLine.Mnemonic;
						plotLineDeleteMenuItem.Click += (object sender, RoutedEventArgs args) =>
						{
							Controller.Command = new DeletePlotLineCommand(timePlotLine);
							Controller.ExecuteCommand();
						};
						mContextMenu.Items.Add(plotLineDeleteMenuItem);
					}
					// if parametric plot line, offer to delete plot line
					else if (fe.Tag.GetType() == typeof(ParametricPlotLine))
					{
						ParametricPlotLine parametricPlotLine = (ParametricPlotLine)fe.Tag;
						MenuItem plotLineDeleteMenuItem = new MenuItem();
						plotLineDeleteMenuItem.Header = "Delete plotline (" + parametricPlotLine.XMnemonic + ", " + parametricPlotLine.YMnemonic + ")";
						plotLineDeleteMenuItem.Click += (object sender, RoutedEventArgs args) =>
						{
							Controller.Command = new DeletePlotLineCommand(parametricPlotLine);
							Controller.ExecuteCommand();
						};
						mContextMenu.Items.Add(plotLineDeleteMenuItem);
					}
					// if polar plot line, offer to delete plot line
					else if (fe.Tag.GetType() == typeof(PolarPlotLine))
					{
						PolarPlotLine polarPlotLine = (PolarPlotLine)fe.Tag;
						MenuItem plotLineDeleteMenuItem = new MenuItem();
						plotLineDeleteMenuItem.Header = "Delete plotline (" + polarPlotLine.RMnemonic + ", " + polarPlotLine.PsiMnemonic + ")";
						plotLineDeleteMenuItem.Click += (object sender, RoutedEventArgs args) =>
						{
							Controller.Command = new DeletePlotLineCommand(polarPlotLine);
							Controller.ExecuteCommand();
						};
						mContextMenu.Items.Add(plotLineDeleteMenuItem);
					}
				}

				// The separator and the Preview item are added whatever was clicked.
				mContextMenu.Items.Add(new Separator());

				// preview
				MenuItem previewMenuItem = new MenuItem();
				previewMenuItem.Header = "Preview";
				previewMenuItem.Click += (object sender, RoutedEventArgs args) =>
				{
					OnPlotPreview();
				};
				mContextMenu.Items.Add(previewMenuItem);

				mContextMenu.IsOpen = true;
				// Marking the tunnelling event handled keeps the bubbling right-button-up from
				// reaching other handlers.
				e.Handled = true;
			}
		}
        /// <summary>
        /// Left empty, so the drag effects are not changed here.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs args)
		{
		}	
		/// <summary>
		/// Climbs visual parents until it finds an element whose Tag is a PlotBase; returns null if
		/// none is found.
		/// </summary>
		private PlotBase FindPlot(DependencyObject obj)
		{
			if (obj != null)
			{
				FrameworkElement elem = obj as FrameworkElement;
				if (elem != null)
				{
					PlotBase plot = elem.Tag as PlotBase;
					if (plot != null)
						return plot;
				}

				DependencyObject parentObj = VisualTreeHelper.GetParent(obj);
				return FindPlot(parentObj);
			}
			return null;
		}
		/// <summary>
		/// Visual-tree overload. hit.VisualHit is typed as DependencyObject, so OnDrop uses this
		/// overload.
		/// </summary>
		private PlotPanel FindPlotPanel(DependencyObject obj)
		{
			if (obj != null)
			{
				FrameworkElement elem = obj as FrameworkElement;
				if (elem != null && (elem is PlotPanel))
					return elem as PlotPanel;

				DependencyObject parentObj = VisualTreeHelper.GetParent(obj);
				return FindPlotPanel(parentObj);
			}
			return null;
		}
		private void OnDrop(object sender, DragEventArgs args)
		{
			// Set first so the drop counts as handled even when the method returns early.
			args.Handled = true;

			// if there is no page, return
			if (MainWindow.Page == null)
				return;

			// Only a List<string> payload is accepted; any other data format yields null and the
			// drop does nothing.
			List<string> inputItems = args.Data.GetData(typeof(List<string>)) as List<string>;
			PlotLineBase line = null;
			if (inputItems != null && inputItems.Count > 0)
			{
				SelectionManager.Clear();

				List<ICommand> commands = new List<ICommand>();
				// The pointer position is read once, so every item in one drop hit-tests the same
				// point and lands on the same plot.
				Point mousePosition = MouseUtilities.GetMousePosition(this);
				foreach (string inputItem in inputItems)
				{
					// Items named "text" in any letter case are skipped.
					if (inputItem.ToLower() == "text")
						continue;

					var hit = VisualTreeHelper.HitTest(this, mousePosition);

					PlotPanel plotPanel = FindPlotPanel(hit.VisualHit);
					if (plotPanel != null)
					{
						TimePlot timePlot = plotPanel.Tag as TimePlot;
						if (timePlot != null)
						{
							TimePlotLine timePlotLine = new TimePlotLine();
							// set mnemonic given input item
							timePlotLine.Mnemonic = MainWindow.Database.GetMnemonic(inputItem);
							// insert plot line
							InsertPlotLine(timePlotLine, timePlot, plotPanel, commands);
							// set plot line as last
							line = timePlotLine;
						}
						// handle parametric plots
						ParametricPlot paramPlot = plotPanel.Tag as ParametricPlot;
						if (paramPlot != null)
						{
							ParametricPlotLine paramPlotLine = new ParametricPlotLine();
							// Both axes get the mnemonic looked up from the same dropped item.
							paramPlotLine.XMnemonic = MainWindow.Database.GetMnemonic(inputItem);
							paramPlotLine.YMnemonic = MainWindow.Database.GetMnemonic(inputItem);
							// insert plot line
							InsertPlotLine(paramPlotLine, paramPlot, plotPanel, commands);
							// set plot line as last
							line = paramPlotLine;
						}
						// handle polar plots
						PolarPlot polarPlot = plotPanel.Tag as PolarPlot;
						if (polarPlot != null)
						{
							PolarPlotLine polarPlotLine = new PolarPlotLine();
							polarPlotLine.RMnemonic = MainWindow.Database.GetMnemonic(inputItem);
							polarPlotLine.PsiMnemonic = MainWindow.Database.GetMnemonic(inputItem);
							// insert plot line
							InsertPlotLine(polarPlotLine, polarPlot, plotPanel, commands);
							// set plot line as last
							line = polarPlotLine;
						}
					}
				}

				// All queued inserts run as a single macro command. This happens even when no
				// command was queued.
				Controller.Command = new MacroCommand(commands);
				Controller.ExecuteCommand();

				// select new plot line
				foreach (FrameworkElement child in Children)
				{
					PlotPanel plotPanel = child as PlotPanel;
					if (plotPanel == null)
						continue;

					foreach (FrameworkElement elem in plotPanel.Children)
					{
						if (line != null && (elem.Tag as ModelBase) == line)
						{
							SelectionManager.AddItem(elem);
						}
					}
				}
			}
		}
		/// <summary>
		/// appends, inserts or prepends plotLineBase to plotBase 
		/// </summary>
		/// <param name="plotLineBase"></param>
		/// <param name="plotBase"></param>
		/// <param name="plotPanel"></param>
		/// <param name="commands"></param>
		private void InsertPlotLine(PlotLineBase plotLineBase, PlotBase plotBase, PlotPanel plotPanel, List<ICommand> commands)
		{
			// The position is taken relative to plotPanel because GetPlotLinePosition compares it
			// with rectangle offsets in that panel's coordinates.
			Point mousePosition = MouseUtilities.GetMousePosition(plotPanel);
			PlotLinePosition plotLinePosition = GetPlotLinePosition(mousePosition, plotPanel);

			// set the color of the new plot line
			plotLineBase.LineColor = ColorUtils.ColorToString(ColorUtils.PickColor(plotBase.Children.Count));

			if (plotLinePosition != null)
			{
				// insert plot line at the top of the stack
				if (plotLinePosition.Pos == PlotLinePosition.Position.TOP)
				{
					commands.Add(new InsertPlotLineCommand(plotLineBase, plotBase, 0));
					return;
				}
				// append plot line at the bottom of the stack
				if (plotLinePosition.Pos == PlotLinePosition.Position.BOTTOM)
				{
					commands.Add(new AddPlotLineCommand(plotLineBase, plotBase));
					return;
				}
				// insert plot line 
				if (plotLinePosition.Pos == PlotLinePosition.Position.BETWEEN)
				{
					// Inserts just after the line above the pointer: a pointer below the rectangle
					// of the line at index 1 inserts at index 2.
					commands.Add(new InsertPlotLineCommand(plotLineBase, plotBase, plotLinePosition.PrevIndex + 1));
					return;
				}
			}
			// append plot line at the bottom of the stack
			else
			{
				commands.Add(new AddPlotLineCommand(plotLineBase, plotBase));
			}

		}

		/// <summary>
		/// determines the plot line position a mousePosition 
		/// </summary>
		/// <param name="mousePosition"></param>
		/// <param name="plotPanel"></param>
		/// <returns></returns>
		private PlotLinePosition GetPlotLinePosition(Point mousePosition, PlotPanel plotPanel)
		{
			// Takes the line rectangles in child order and treats the first as topmost and the
			// last as bottommost.
			List<Rectangle> rectangles = new List<Rectangle>();
			foreach (UIElement uiElem in plotPanel.Children)
			{
				Rectangle rect = uiElem as Rectangle;
				if (rect != null)
				{
					rectangles.Add(rect);
				}
			}

			// if there are no children, do not determine plot line position
			if (rectangles.Count == 0)
				return null;

			// are we on top of the plot line stack?
			Point topPt = rectangles[0].TranslatePoint(new Point(0, 0), plotPanel);
			// Above the top edge of the first rectangle means insert at the front.
			if (mousePosition.Y < topPt.Y)
				return new PlotLinePosition(PlotLinePosition.Position.TOP, 0);

			// are we on the bottom of the plot line stack?
			Point bottomPt = rectangles[rectangles.Count - 1].TranslatePoint(new Point(0, 0), plotPanel);
			// This compares with the top edge of the last rectangle, so dropping anywhere on the
			// last line appends.
			if (mousePosition.Y > bottomPt.Y)
				return new PlotLinePosition(PlotLinePosition.Position.BOTTOM, 0);

			// we are in the middle of two plot lines
			Rectangle prevRect = null;
			// Ends with the last rectangle whose top edge is at or above the pointer, which is the
			// line just above the drop point.
			foreach (Rectangle rect in rectangles)
			{
				Point pt = rect.TranslatePoint(new Point(0, 0), plotPanel);
				if (mousePosition.Y >= pt.Y)
				{
					prevRect = rect;
				}
			}
			// Only time plots produce BETWEEN. For parametric and polar plots this returns null,
			// which InsertPlotLine treats as an append.
			TimePlotLine timePlotLine = prevRect.Tag as TimePlotLine;
			TimePlot timePlot = plotPanel.Tag as TimePlot;
			if (timePlotLine != null && timePlot != null)
			{
				int prevIndex = timePlot.IndexOfChild(timePlotLine);
				return new PlotLinePosition(PlotLinePosition.Position.BETWEEN, prevIndex);
			}
			return null;

		}
	}
}
