/*
 * Provides one shared WPF panel that edits the properties of time plot lines and keeps its
 * controls in step with the model through data binding. CreateBindings binds each control to the
 * line held in PlotLine, with mInitialising raised meanwhile so the selection-changed handlers
 * ignore index changes that binding itself causes. Edits flow back the other way: each LostFocus,
 * SelectionChanged or Click handler builds one update command for every selected element whose Tag
 * is a TimePlotLine. The handler wraps those commands in a MacroCommand, assigns it to the
 * PlotController and executes it, so a single edit reaches all selected lines. Several handlers
 * then call UpdateBindings to re-bind against PlotLine, so PlotLine must be set before either
 * binding method runs. Dropping a list of strings on the mnemonic box applies the first one as if
 * the user had typed it and left the field.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Utils;
using SatmonPageEditor.ValidationRules;
using SatmonPageEditor.Views;
using SatmonPageEditor.Views.Plot;
using System;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// This user control holds the editor for time plot line properties.
    /// </summary>
    public partial class TimePlotLineProperties : UserControl
    {
        /// <summary>
        /// Line whose dependency properties the controls are bound to; edits are applied to every
        /// selected time plot line, not just this one.
        /// </summary>
        private TimePlotLine mTimePlotLine;
        /// <summary>
        /// True only while CreateBindings runs; the selection-changed handlers test it so that
        /// selected-index changes made by binding are not turned into commands.
        /// </summary>
        private bool mInitialising;

        /// <summary>
        /// Backing field for Instance; it is created once and then reused.
        /// </summary>
        private static TimePlotLineProperties mTimePlotLineProperties;

        /// <summary>
        /// Gets the main window of the application.
        /// </summary>
        public MainWindow MainWindow
        {
            get
            {
                // The cast main window supplies the Database used to resolve typed mnemonics.
                return (MainWindow) Application.Current.MainWindow;
            }
        }

        /// <summary>
        /// Gets the <see cref="TimePlotLineProperties"/> instance.
        /// </summary>
        public static TimePlotLineProperties Instance
        {
            get
            {
                // Created on first access; later accesses return the same control, so it shows
                // whichever line was last assigned to PlotLine and bound.
                if (mTimePlotLineProperties == null)
                {
                    mTimePlotLineProperties = new TimePlotLineProperties();
                }
                return mTimePlotLineProperties;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        private TimePlotLineProperties()
        {
            // The constructor is private so the panel can only be obtained through Instance.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the view controller.
        /// </summary>
        private PlotController Controller
        {
            get
            {
                // Read from ViewManager on each access rather than cached, so it follows whatever
                // controller ViewManager currently holds.
                return ViewManager.Instance.Controller;
            }
        }

        /// <summary>
        /// Gets the selection manager.
        /// </summary>
        private SelectionManager SelectionManager
        {
            get
            {
                return ViewManager.Instance.SelectionManager;
            }
        }

        /// <summary>
        /// Gets or sets the plot line to edited.
        /// </summary>
        public TimePlotLine PlotLine
        {
            get
            {
                return mTimePlotLine;
            }
            set
            {
                // Only stores the line; the controls keep their old bindings until CreateBindings
                // or UpdateBindings is called.
                mTimePlotLine = value;
            }
        }

        /// <summary>
        /// Handles the lost focus event of the mnemonic field.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLineMnemonic_LostFocus(object sender, RoutedEventArgs e)
        {
            // One command per selected time plot line; elements whose Tag is not a TimePlotLine
            // are skipped, and if none match the MacroCommand is empty but still executed.
            var commands = new List<ICommand>();
            foreach (FrameworkElement element in SelectionManager.SelectedItems)
            {
                var plotLine = element.Tag as TimePlotLine;
                if (plotLine != null)
                {
                    // The text box content is looked up through Database.GetMnemonic once per
                    // selected line, and the lookup result is what gets stored.
                    commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand(plotLine, "Mnemonic",
                                                                                                      MainWindow.Database.GetMnemonic(timePlotLineMnemonic.Text)));
                }
            }

            // Command must be assigned before ExecuteCommand, which runs whatever command the
            // controller currently holds.
            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();

            // Re-binding pushes the stored mnemonic back into the text box through the
            // parameter-name converter, replacing what was typed with the model's view of it.
            UpdateBindings();
        }

        /// <summary>
        /// Handles the click event of the color button.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLineColor_Click(object sender, RoutedEventArgs e)
        {
            // A Windows Forms colour dialog is used from WPF, so the chosen colour arrives as a
            // System.Drawing.Color.
            var colorDialog = new System.Windows.Forms.ColorDialog();
            CustomColors customColors = CustomColors.Instance;
            // Custom colours are seeded from the shared CustomColors store and written back on OK,
            // so user-defined swatches carry over between dialogs.
            colorDialog.CustomColors = customColors.Colors;
            // On Cancel nothing is changed and no command is issued.
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                customColors.Colors = colorDialog.CustomColors;

                System.Drawing.Color formsColor = colorDialog.Color;

                var commands = new List<ICommand>();
                foreach (FrameworkElement element in SelectionManager.SelectedItems)
                {
                    var plotLine = element.Tag as TimePlotLine;
                    if (plotLine != null)
                    {
                        // The colour is stored as a string; the LineColor binding converts that
                        // string back into the colour button's content.
                        commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand(plotLine, "LineColor",
                                                                                                          ColorUtils.ColorToString(formsColor)));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Handles the the selection changed for the point symbol.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLinePointSymbol_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Skipped during binding and during undo or redo, otherwise a value pushed from the
            // model into the combo box would be recorded again as a new command.
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                var commands = new List<ICommand>();
                foreach (FrameworkElement element in SelectionManager.SelectedItems)
                {
                    var plotLine = element.Tag as TimePlotLine;
                    if (plotLine != null)
                    {
                        // The selected item's Content text must match a PointSymbols member name,
                        // because Enum.Parse throws on any other text.
                        commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand<PointSymbols>(plotLine, "PointSymbol",
                                                                                                                         (PointSymbols) Enum.Parse(typeof(PointSymbols), ((ComboBoxItem) timePlotLinePointSymbol.SelectedItem).Content.ToString())));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();

                // Re-binding after the change keeps the combo box index consistent with the value
                // actually stored.
                UpdateBindings();
            }
        }

        /// <summary>
        /// Handles the the selection changed for the show points only.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLineShowPointsOnly_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Same guard as the other combo boxes, so binding and undo/redo do not create
            // commands.
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                var commands = new List<ICommand>();
                foreach (FrameworkElement element in SelectionManager.SelectedItems)
                {
                    var plotLine = element.Tag as TimePlotLine;
                    if (plotLine != null)
                    {
                        // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                        // whitespace, so the item contents must be one of those.
                        commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand<bool>(plotLine, "ShowPointsOnly",
                                                                                                                 bool.Parse(((ComboBoxItem) timePlotLineShowPointsOnly.SelectedItem).Content.ToString())));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();

                UpdateBindings();
            }
        }

        /// <summary>
        /// Handles the the selection changed for the interpolation mode.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLineInterpolationMode_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Same guard as the other combo boxes, so binding and undo/redo do not create
            // commands.
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                var commands = new List<ICommand>();
                foreach (FrameworkElement element in SelectionManager.SelectedItems)
                {
                    var plotLine = element.Tag as TimePlotLine;
                    if (plotLine != null)
                    {
                        // The item's Content text must match an InterpolationMode member name or
                        // Enum.Parse throws.
                        commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand<InterpolationMode>(plotLine, "InterpolationMode",
                                                                                                                              (InterpolationMode) Enum.Parse(typeof(InterpolationMode), ((ComboBoxItem) timePlotLineInterpolationMode.SelectedItem).Content.ToString())));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();

                UpdateBindings();
            }
        }

        /// <summary>
        /// Handles the lost focus event of the max delta t field.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLineMaxDeltaT_LostFocus(object sender, RoutedEventArgs e)
        {
            TimeSpan value;
            // Unparseable text issues no command, so every line keeps its old value; the bound
            // validation rule reports the bad text to the user.
            if (TimeUtils.TryParseTimeSpan(timePlotLineMaxDeltaT.Text, out value))
            {
                var commands = new List<ICommand>();
                foreach (FrameworkElement element in SelectionManager.SelectedItems)
                {
                    var plotLine = element.Tag as TimePlotLine;
                    if (plotLine != null)
                    {
                        commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand(plotLine, "MaxDeltaT", value));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Handles the lost focus event of the legend text field.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLineLegendText_LostFocus(object sender, RoutedEventArgs e)
        {
            var commands = new List<ICommand>();
            foreach (FrameworkElement element in SelectionManager.SelectedItems)
            {
                var plotLine = element.Tag as TimePlotLine;
                if (plotLine != null)
                {
                    // The text is applied as typed, including an empty string.
                    commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand(plotLine, "LegendText", timePlotLineLegendText.Text));
                }
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();
        }

        /// <summary>
        /// Handles the lost focus event of the hotlink field.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLineHotlink_LostFocus(object sender, RoutedEventArgs e)
        {
            var commands = new List<ICommand>();
            foreach (FrameworkElement element in SelectionManager.SelectedItems)
            {
                var plotLine = element.Tag as TimePlotLine;
                if (plotLine != null)
                {
                    // The hotlink text is applied as typed, with no parsing or check here.
                    commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand(plotLine, "Hotlink", timePlotLineHotlink.Text));
                }
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();
        }

        /// <summary>
        /// Handles the the selection changed for the plot type.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void timePlotLinePlotType_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Same guard as the other combo boxes, so binding and undo/redo do not create
            // commands.
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                var commands = new List<ICommand>();
                foreach (FrameworkElement element in SelectionManager.SelectedItems)
                {
                    var plotLine = element.Tag as TimePlotLine;
                    if (plotLine != null)
                    {
                        // The item's Content text must match a PlotLineType member name or
                        // Enum.Parse throws.
                        commands.Add(SatmonPageEditor.Commands.UpdatePropertyCommandFactory.CreateCommand<PlotLineType>(plotLine, "PlotType",
                                                                                                                        (PlotLineType) Enum.Parse(typeof(PlotLineType), ((ComboBoxItem) timePlotLinePlotType.SelectedItem).Content.ToString())));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();

                UpdateBindings();
            }
        }

        /// <summary>
        /// Creates the bindings for the controls.
        /// </summary>
        public void CreateBindings()
        {
            // Raised before any binding is made, because binding a selector's SelectedIndex fires
            // its SelectionChanged handler synchronously.
            mInitialising = true;

            DataBindingUtils.CreateBinding(mTimePlotLine, TimePlotLine.MnemonicProperty, timePlotLineMnemonic, TextBox.TextProperty, ConverterFactory.GetParamNameToStringConverter(), true);
            // The colour string is turned into button content, so the button shows the current
            // line colour.
            DataBindingUtils.CreateBinding(mTimePlotLine, PlotLineBase.LineColorProperty, timePlotLineColor, ContentControl.ContentProperty, ConverterFactory.GetColorStringToColorButtonConverter());
            DataBindingUtils.CreateBinding(mTimePlotLine, PlotLineBase.PointSymbolProperty, timePlotLinePointSymbol, Selector.SelectedIndexProperty, ConverterFactory.GetPointSymbolsToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mTimePlotLine, PlotLineBase.ShowPointsOnlyProperty, timePlotLineShowPointsOnly, Selector.SelectedIndexProperty, ConverterFactory.GetBoolToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mTimePlotLine, TimePlotLine.InterpolationModeProperty, timePlotLineInterpolationMode, Selector.SelectedIndexProperty, ConverterFactory.GetInterpolationModeToSelectedIndexConverter(), true);
            // This binding carries a time span validation rule as well as a converter, so invalid
            // entries are flagged before the LostFocus handler skips them.
            DataBindingUtils.CreateBinding(mTimePlotLine, TimePlotLine.MaxDeltaTProperty, timePlotLineMaxDeltaT, TextBox.TextProperty, ValidationRuleFactory.GetTimeSpanValidationRule(), ConverterFactory.GetTimeSpanToStringConverter());
            DataBindingUtils.CreateBinding(mTimePlotLine, TimePlotLine.LegendTextProperty, timePlotLineLegendText, TextBox.TextProperty);
            DataBindingUtils.CreateBinding(mTimePlotLine, PlotLineBase.HotlinkProperty, timePlotLineHotlink, TextBox.TextProperty);
            DataBindingUtils.CreateBinding(mTimePlotLine, TimePlotLine.PlotTypeProperty, timePlotLinePlotType, Selector.SelectedIndexProperty, ConverterFactory.GetPlotLineTypeToSelectedIndexConverter(), true);

            // Lowered only after all bindings exist; from here selection changes come from the
            // user and become commands.
            mInitialising = false;
        }

        /// <summary>
        /// Updates the bindings.
        /// </summary>
        public void UpdateBindings()
        {
            // Updating means rebuilding every binding from scratch against the current PlotLine.
            CreateBindings();
        }

        /// <summary>
        /// Handles the drag event of the mnemonic control.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="args">Drag arguments.</param>
        private void timePlotLineMnemonic_DragEnter(object sender, DragEventArgs args)
        {
            // Marks the event handled so it is not processed further along its route.
            args.Handled = true;
        }

        /// <summary>
        /// Handles the drag event of the mnemonic control.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="args">Drag arguments.</param>
        private void timePlotLineMnemonic_DragOver(object sender, DragEventArgs args)
        {
            // Marks the event handled so it is not processed further along its route.
            args.Handled = true;
        }

        /// <summary>
        /// Handles the drop event of the mnemonic control.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="args">Drag arguments.</param>
        private void timePlotLineMnemonic_Drop(object sender, DragEventArgs args)
        {
            args.Handled = true;

            // Only data stored as a List<string> is accepted; any other format yields null and the
            // drop is ignored.
            List<string> mnemonics = args.Data.GetData(typeof(List<string>)) as List<string>;
            if ((mnemonics != null) && (mnemonics.Count > 0))
            {
                // Only the first mnemonic is used; any further entries in the list are ignored.
                timePlotLineMnemonic.Text = mnemonics[0];
                // Reuses the lost-focus path so the drop becomes a command for all selected lines;
                // null arguments are passed because that handler does not read them.
                timePlotLineMnemonic_LostFocus(this, null);
            }
        }
    }
}
