/*
 * Property sheet for a polar plot line: one shared instance binds the fields of a single
 * PolarPlotLine to text boxes, a colour button and two combo boxes, and turns each user edit into
 * commands. An edit is applied to every selected element whose Tag is a PolarPlotLine, not only to
 * the bound line. Each handler builds one update command per such line, wraps them in a
 * MacroCommand, hands it to the PlotController and executes it. Most handlers then rebuild the
 * bindings. Dropping a string list onto a mnemonic box fills the box and runs the same path as
 * losing focus.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views.Plot;
using System.Linq;
using PointSymbols = SatmonPageEditor.Models.Plot.PointSymbols;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for PolarPlotLineProperties.xaml
    /// </summary>
    public partial class PolarPlotLineProperties : UserControl
    {
        /// <summary>
        /// The line whose properties CreateBindings binds to the controls; it stays null until
        /// PlotLine is set, so PlotLine must be assigned before CreateBindings or UpdateBindings
        /// runs.
        /// </summary>
        private PolarPlotLine mPolarPlotLine = null;
        /// <summary>
        /// Gives the handlers the Database used to resolve mnemonics; the cast throws
        /// InvalidCastException if the application's main window is not a MainWindow.
        /// </summary>
        public MainWindow MainWindow
        {
            get
            {
                return (MainWindow)System.Windows.Application.Current.MainWindow;
            }
        }
        /// <summary>
        /// Created on first read and reused afterwards; the private constructor below keeps other
        /// code from making further instances.
        /// </summary>
        public static PolarPlotLineProperties Instance
        {
            get
            {
                if (mPolarPlotLineProperties == null)
                {
                    mPolarPlotLineProperties = new PolarPlotLineProperties();
                }
                return mPolarPlotLineProperties;
            }
        }
        private PolarPlotLineProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read from ViewManager.Instance on every access, so the handlers always use whatever
        /// controller ViewManager currently holds.
        /// </summary>
        private PlotController Controller
        {
            get
            {
                return ViewManager.Instance.Controller;
            }
        }

        /// <summary>
        /// Supplies the selected elements that every edit handler walks; only elements whose Tag is
        /// a PolarPlotLine are updated.
        /// </summary>
        private SelectionManager SelectionManager
        {
            get
            {
                return ViewManager.Instance.SelectionManager;
            }
        }
        
        public PolarPlotLine PlotLine
        {
            get { return mPolarPlotLine; }
            set { mPolarPlotLine = value; }
        }

        /// <summary>
        /// Resolves the typed text through Database.GetMnemonic and stores the result as RMnemonic
        /// on each selected polar line. The Drop handler also calls this method directly with null
        /// event args, which is harmless because e is never read.
        /// </summary>
        private void polarPlotLineRMnemonic_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            List<ICommand> commands = new List<ICommand>();

            // Use the currently selected PolarPlotLine(s)
            foreach (System.Windows.FrameworkElement fe in SelectionManager.SelectedItems)
            {
                PolarPlotLine polarPlotLine;

                polarPlotLine = fe.Tag as PolarPlotLine;
                if (polarPlotLine != null)
                {
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(polarPlotLine, "RMnemonic", MainWindow.Database.GetMnemonic(polarPlotLineRMnemonic.Text)));
                }
            }

            // When no PolarPlotLine is selected, the list is empty and an empty MacroCommand is
            // still handed over and executed.
            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();

            // Rebuilding the bindings makes the text box show the stored value as it comes back
            // through the mnemonic converter, not the raw typed text.
            UpdateBindings();
        }

        /// <summary>
        /// Same flow as the R mnemonic handler, but writes PsiMnemonic from the Psi text box.
        /// </summary>
        private void polarPlotLinePsiMnemonic_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            List<ICommand> commands = new List<ICommand>();

            // Use the currently selected PolarPlotLine(s)
            foreach (System.Windows.FrameworkElement fe in SelectionManager.SelectedItems)
            {
                PolarPlotLine polarPlotLine;

                polarPlotLine = fe.Tag as PolarPlotLine;
                if (polarPlotLine != null)
                {
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(polarPlotLine, "PsiMnemonic", MainWindow.Database.GetMnemonic(polarPlotLinePsiMnemonic.Text)));
                }
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();

            UpdateBindings();
        }

        /// <summary>
        /// Legend text is stored exactly as typed, with no database lookup.
        /// </summary>
        private void polarPlotLineRLegendText_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            List<ICommand> commands = new List<ICommand>();

            // Use the currently selected PolarPlotLine(s)
            foreach (System.Windows.FrameworkElement fe in SelectionManager.SelectedItems)
            {
                PolarPlotLine polarPlotLine;

                polarPlotLine = fe.Tag as PolarPlotLine;
                if (polarPlotLine != null)
                {
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(polarPlotLine, "RLegendText", polarPlotLineRLegendText.Text));
                }
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();

            UpdateBindings();
        }

        private void polarPlotLinePsiLegendText_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            List<ICommand> commands = new List<ICommand>();

            // Use the currently selected PolarPlotLine(s)
            foreach (System.Windows.FrameworkElement fe in SelectionManager.SelectedItems)
            {
                PolarPlotLine polarPlotLine;

                polarPlotLine = fe.Tag as PolarPlotLine;
                if (polarPlotLine != null)
                {
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(polarPlotLine, "PsiLegendText", polarPlotLinePsiLegendText.Text));
                }
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();

            UpdateBindings();
        }

        /// <summary>
        /// The dialog starts with the shared custom colours, and they are written back only when
        /// the user presses OK, so Cancel also drops any changes made to the custom palette.
        /// </summary>
        private void polarPlotLineColor_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
            CustomColors customColors = CustomColors.Instance;

            colorDialog.CustomColors = customColors.Colors;
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                customColors.Colors = colorDialog.CustomColors;

                System.Drawing.Color newColor = colorDialog.Color;

                List<ICommand> commands = new List<ICommand>();

                // Use the currently selected PolarPlotLine(s)
                foreach (System.Windows.FrameworkElement fe in SelectionManager.SelectedItems)
                {
                    PolarPlotLine polarPlotLine;

                    polarPlotLine = fe.Tag as PolarPlotLine;
                    if (polarPlotLine != null)
                    {
                        // The colour is stored as a string made by ColorUtils, which the LineColor
                        // binding turns back into the button's content.
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(polarPlotLine, "LineColor", ColorUtils.ColorToString(newColor)));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Skipped while bindings are being built or an undo/redo runs, so that selection changes
        /// caused by those steps record no new commands. The selected item's text must exactly
        /// match a PointSymbols member name, because Enum.Parse is case-sensitive here and throws
        /// ArgumentException for any other text.
        /// </summary>
        private void polarPlotLinePointSymbol_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();

                // Use the currently selected PolarPlotLine(s)
                foreach (System.Windows.FrameworkElement fe in SelectionManager.SelectedItems)
                {
                    PolarPlotLine polarPlotLine;

                    polarPlotLine = fe.Tag as PolarPlotLine;
                    if (polarPlotLine != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<PointSymbols>(polarPlotLine, "PointSymbol", (PointSymbols)System.Enum.Parse(typeof(PointSymbols), ((ComboBoxItem)polarPlotLinePointSymbol.SelectedItem).Content.ToString())));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
                UpdateBindings();
            }
        }

        /// <summary>
        /// Uses the same guard as the point symbol handler. bool.Parse accepts "True" or "False" in
        /// any letter case, with surrounding spaces. Any other item text throws FormatException.
        /// </summary>
        private void polarPlotLineShowPointsOnly_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();

                // Use the currently selected PolarPlotLine(s)
                foreach (System.Windows.FrameworkElement fe in SelectionManager.SelectedItems)
                {
                    PolarPlotLine polarPlotLine;

                    polarPlotLine = fe.Tag as PolarPlotLine;
                    if (polarPlotLine != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<bool>(polarPlotLine, "ShowPointsOnly", bool.Parse(((ComboBoxItem)polarPlotLineShowPointsOnly.SelectedItem).Content.ToString())));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
                UpdateBindings();
            }
        }

        /// <summary>
        /// The hotlink text is stored unchanged. Unlike the text handlers above, this one does not
        /// rebuild the bindings afterwards.
        /// </summary>
        private void polarPlotLineHotlink_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            List<ICommand> commands = new List<ICommand>();

            // Use the currently selected PolarPlotLine(s)
            foreach (System.Windows.FrameworkElement fe in SelectionManager.SelectedItems)
            {
                PolarPlotLine polarPlotLine;

                polarPlotLine = fe.Tag as PolarPlotLine;
                if (polarPlotLine != null)
                {
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(polarPlotLine, "Hotlink", polarPlotLineHotlink.Text));
                }
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();
        }

        public void CreateBindings()
        {
            // Raised before any binding is made, so the combo box handlers ignore SelectedIndex
            // changes that the bindings push into the controls.
            mInitialising = true;
            // mPolarPlotLine Properties <-> Property Sheet UI Controls (Namely: Text Boxes and Color Picker)
            DataBindingUtils.CreateBinding(mPolarPlotLine, PolarPlotLine.RMnemonicProperty, polarPlotLineRMnemonic, TextBox.TextProperty, ConverterFactory.GetParamNameToStringConverter(), true);
            DataBindingUtils.CreateBinding(mPolarPlotLine, PolarPlotLine.PsiMnemonicProperty, polarPlotLinePsiMnemonic, TextBox.TextProperty, ConverterFactory.GetParamNameToStringConverter(), true);
            DataBindingUtils.CreateBinding(mPolarPlotLine, PolarPlotLine.RLegendTextProperty, polarPlotLineRLegendText, TextBox.TextProperty);
            DataBindingUtils.CreateBinding(mPolarPlotLine, PolarPlotLine.PsiLegendTextProperty, polarPlotLinePsiLegendText, TextBox.TextProperty);
            DataBindingUtils.CreateBinding(mPolarPlotLine, PlotLineBase.LineColorProperty, polarPlotLineColor, Button.ContentProperty, ConverterFactory.GetColorStringToColorButtonConverter());
            DataBindingUtils.CreateBinding(mPolarPlotLine, PlotLineBase.PointSymbolProperty, polarPlotLinePointSymbol, ComboBox.SelectedIndexProperty, ConverterFactory.GetPointSymbolsToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mPolarPlotLine, PlotLineBase.ShowPointsOnlyProperty, polarPlotLineShowPointsOnly, System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, ConverterFactory.GetBoolToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mPolarPlotLine, PlotLineBase.HotlinkProperty, polarPlotLineHotlink, TextBox.TextProperty);

            mInitialising = false;
        }

        /// <summary>
        /// Updating simply rebuilds every binding against the current mPolarPlotLine, with
        /// mInitialising raised again for the duration.
        /// </summary>
        public void UpdateBindings()
        {
            CreateBindings();
        }

        /// <summary>
        /// Marking drag events handled stops them routing further, so this handler decides what the
        /// R mnemonic box does with dragged data.
        /// </summary>
        private void polarPlotLineRMnemonic_DragEnter(object sender, System.Windows.DragEventArgs args)
        {
            args.Handled = true;
        }

        private void polarPlotLineRMnemonic_DragOver(object sender, System.Windows.DragEventArgs args)
        {
            args.Handled = true;
        }

        private void polarPlotLineRMnemonic_Drop(object sender, System.Windows.DragEventArgs args)
        {
            args.Handled = true;

            // Only data offered as a List<string> is used; any other format gives null and the
            // drop does nothing. Only the first entry counts: dropping ["A", "B"] sets the text to
            // "A".
            List<string> mnemonics = args.Data.GetData(typeof(List<string>)) as List<string>;

            if (mnemonics != null && mnemonics.Count > 0)
            {
                polarPlotLineRMnemonic.Text = mnemonics[0];
                // Reuses the lost-focus path, so the dropped mnemonic is resolved and applied to
                // all selected polar lines just like typed text.
                polarPlotLineRMnemonic_LostFocus(this, null);
            }
        }

        /// <summary>
        /// Same drag handling as the R mnemonic box, for the Psi box.
        /// </summary>
        private void polarPlotLinePsiMnemonic_DragEnter(object sender, System.Windows.DragEventArgs args)
        {
            args.Handled = true;
        }

        private void polarPlotLinePsiMnemonic_DragOver(object sender, System.Windows.DragEventArgs args)
        {
            args.Handled = true;
        }

        private void polarPlotLinePsiMnemonic_Drop(object sender, System.Windows.DragEventArgs args)
        {
            args.Handled = true;

            // Same rule as the R drop: only a non-empty List<string> is used, and only its first
            // entry.
            List<string> mnemonics = args.Data.GetData(typeof(List<string>)) as List<string>;

            if (mnemonics != null && mnemonics.Count > 0)
            {
                polarPlotLinePsiMnemonic.Text = mnemonics[0];
                polarPlotLinePsiMnemonic_LostFocus(this, null);
            }
        }
   
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static PolarPlotLineProperties mPolarPlotLineProperties;
        /// <summary>
        /// True if the property grid is being initially populated or being shown. Prevents
        /// new commands from being issued while the control is being built-up.
        /// </summary>
        private bool mInitialising = false;
    }
}
