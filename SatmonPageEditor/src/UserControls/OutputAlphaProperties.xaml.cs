/*
 * Property panel for output alphanumeric items, kept as one shared instance. When a combo box
 * changes or a text box loses focus, the panel builds one property-update command for each
 * selected element whose Tag is an OutputAlpha, wraps them in a MacroCommand and hands it to the
 * view manager's controller to execute. CreateBindings binds the panel's controls to the
 * OutputAlpha set through the OutputAlpha property, so that property must be set first, and most
 * handlers rebind afterwards. The mInitialising flag and the controller's undo/redo flag keep the
 * combo box handlers from issuing commands when a selection changes programmatically.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Views;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Alphanumeric;
using System.Collections.Generic;
using SatmonPageEditor.Views.Alphanumeric;
using SatmonPageEditor.ValidationRules;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for OutputAlphaProperties.xaml
    /// </summary>
    public partial class OutputAlphaProperties : UserControl
    {
        /// <summary>
        /// The model the bindings read from; it stays null until a caller sets OutputAlpha, and
        /// CreateBindings uses it as the binding source.
        /// </summary>
        private OutputAlpha mOutputAlpha = null;
        /// <summary>
        /// True only while CreateBindings runs, so combo box SelectionChanged events raised as
        /// indices are rebound are not turned into commands.
        /// </summary>
        private bool mInitialising = false;

        /// <summary>
        /// Backing field for Instance; the constructor is private, so this is the single panel the
        /// rest of the editor shares.
        /// </summary>
        private static OutputAlphaProperties mOutputAlphaProperties = null;

        public MainWindow MainWindow
        {
            get
            {

                // The cast assumes the application's main window is a MainWindow;
                // oaParamName_LostFocus reads its Database.
                return (MainWindow)Application.Current.MainWindow;
            }
        }

        public static OutputAlphaProperties Instance
        {
            get
            {
                // Created on first access, so the XAML load and the Config visibility choice below
                // run once and are not re-evaluated later.
                if (mOutputAlphaProperties == null)
                    mOutputAlphaProperties = new OutputAlphaProperties();
                return mOutputAlphaProperties;
            }
        }

        private OutputAlphaProperties()
        {
            InitializeComponent();

            // The default-value row is shown or collapsed from configuration; CreateBindings still
            // binds the collapsed control.
            if (Config.Instance.IncludeOutputAlphaDefaultValue)
            {
                this.oaDefaultValueLabel.Visibility = Visibility.Visible;
                this.oaDefaultValue.Visibility = Visibility.Visible;
            }
            else
            {
                this.oaDefaultValueLabel.Visibility = Visibility.Collapsed;
                this.oaDefaultValue.Visibility = Visibility.Collapsed;
            }
        }

        private ANDController Controller
        {
            get
            {
                // Controller and SelectionManager are both read from ViewManager on each access
                // rather than cached.
                return ViewManager.Instance.Controller;
            }
        }

        private SelectionManager SelectionManager
        {
            get
            {
                return ViewManager.Instance.SelectionManager;
            }
        }

        /// <summary>
        /// Must be assigned before CreateBindings or UpdateBindings, since every binding uses it as
        /// its source.
        /// </summary>
        public OutputAlpha OutputAlpha
        {
            get
            {
                return mOutputAlpha;
            }
            set
            {
                this.mOutputAlpha = value;
            }
        }

        /// <summary>
        /// Applies the typed length to every selected OutputAlpha as a single MacroCommand, so one
        /// execution covers the whole selection. Text that does not parse or is zero or negative,
        /// such as "abc" or "0", issues nothing and leaves the model unchanged, while "12" sets
        /// Length to 12 on each.
        /// </summary>
        private void oaLength_LostFocus(object sender, RoutedEventArgs e)
        {
            int length = 0;
            if (int.TryParse(this.oaLength.Text, out length))
            {
                if (length > 0)
                {
                    List<ICommand> commands = new List<ICommand>();
                    // Selected elements whose Tag is not an OutputAlpha are skipped, so a mixed
                    // selection updates only the alpha items.
                    foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
                    {
                        OutputAlpha oa = tb.Tag as OutputAlpha;
                        if (oa != null)
                        {
                            commands.Add(UpdatePropertyCommandFactory.CreateCommand<int>(oa, "Length", int.Parse(this.oaLength.Text)));
                        }
                    }
                    this.Controller.Command = new MacroCommand(commands);
                    this.Controller.ExecuteCommand();
                }
            }
        }

        /// <summary>
        /// Unlike the numeric handlers, this one does no validation. The typed text goes through
        /// the main window's Database.GetMnemonic, and the result becomes ParamName on each
        /// selected OutputAlpha. The macro is executed even if no OutputAlpha is selected, and the
        /// bindings are then rebuilt so the text box shows the model's value through the param-name
        /// converter.
        /// </summary>
        private void oaParamName_LostFocus(object sender, RoutedEventArgs e)
        {
            List<ICommand> commands = new List<ICommand>();
            foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
            {
                OutputAlpha oa = tb.Tag as OutputAlpha;
                if (oa != null)
                {
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(oa, "ParamName", this.MainWindow.Database.GetMnemonic(this.oaParamName.Text)));
                }
            }
            this.Controller.Command = new MacroCommand(commands);
            this.Controller.ExecuteCommand();

            this.UpdateBindings();
        }

        /// <summary>
        /// Same flow as the length handler, but zero is allowed: "0" sets Precision to 0, while
        /// "-1" or non-numeric text issues no command.
        /// </summary>
        private void oaPrecision_LostFocus(object sender, RoutedEventArgs e)
        {
            int precision = 0;
            if (int.TryParse(this.oaPrecision.Text, out precision))
            {
                if (precision >= 0)
                {
                    List<ICommand> commands = new List<ICommand>();
                    foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
                    {
                        OutputAlpha oa = tb.Tag as OutputAlpha;
                        if (oa != null)
                        {
                            commands.Add(UpdatePropertyCommandFactory.CreateCommand<int>(oa, "Precision", int.Parse(this.oaPrecision.Text)));
                        }
                    }
                    this.Controller.Command = new MacroCommand(commands);
                    this.Controller.ExecuteCommand();
                }
            }
        }

        /// <summary>
        /// The two guards stop rebinding in CreateBindings, and undo or redo, from generating a
        /// fresh command when they change the selected index. The chosen item's content text is
        /// parsed as an Alignment member name, so each ComboBoxItem's content must spell a member
        /// as Enum.Parse expects.
        /// </summary>
        private void oaAlignment_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
                {
                    OutputAlpha oa = tb.Tag as OutputAlpha;
                    if (oa != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<Alignment>(oa, "Alignment", (Alignment)Enum.Parse(typeof(Alignment), ((ComboBoxItem)this.oaAlignment.SelectedItem).Content.ToString())));
                    }
                }
                // Nothing is executed or rebound when no OutputAlpha is selected.
                if (commands.Count > 0)
                {
                    this.Controller.Command = new MacroCommand(commands);
                    this.Controller.ExecuteCommand();
                    this.UpdateBindings();
                }
            }
        }

        /// <summary>
        /// The item's content must be text that bool.Parse accepts, such as True or False; any
        /// other text throws. This handler uses the same guards and single macro as the alignment
        /// handler.
        /// </summary>
        private void oaShowTail_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
                {
                    OutputAlpha oa = tb.Tag as OutputAlpha;
                    if (oa != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<bool>(oa, "ShowTail", bool.Parse(((ComboBoxItem)this.oaShowTail.SelectedItem).Content.ToString())));
                    }
                }
                if (commands.Count > 0)
                {
                    this.Controller.Command = new MacroCommand(commands);
                    this.Controller.ExecuteCommand();
                    this.UpdateBindings();
                }
            }
        }

        /// <summary>
        /// Content text is parsed as a DisplayFormat member name; a name outside the enum makes
        /// Enum.Parse throw.
        /// </summary>
        private void oaDisplayFormat_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
                {
                    OutputAlpha oa = tb.Tag as OutputAlpha;
                    if (oa != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<DisplayFormat>(oa, "DisplayFormat", (DisplayFormat)Enum.Parse(typeof(DisplayFormat), ((ComboBoxItem)this.oaDisplayFormat.SelectedItem).Content.ToString())));
                    }
                }
                if (commands.Count > 0)
                {
                    this.Controller.Command = new MacroCommand(commands);
                    this.Controller.ExecuteCommand();
                    this.UpdateBindings();
                }
            }
        }

        /// <summary>
        /// A Boolean flag handled like ShowTail and written to LengthCheck on each selected
        /// OutputAlpha.
        /// </summary>
        private void oaLengthCheck_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
                {
                    OutputAlpha oa = tb.Tag as OutputAlpha;
                    if (oa != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<bool>(oa, "LengthCheck", bool.Parse(((ComboBoxItem)this.oaLengthCheck.SelectedItem).Content.ToString())));
                    }
                }
                if (commands.Count > 0)
                {
                    this.Controller.Command = new MacroCommand(commands);
                    this.Controller.ExecuteCommand();
                    this.UpdateBindings();
                }
            }
        }

        /// <summary>
        /// A Boolean flag written to Trim; after the command executes, rebinding pulls the model's
        /// values back into the controls.
        /// </summary>
        private void oaTrim_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
                {
                    OutputAlpha oa = tb.Tag as OutputAlpha;
                    if (oa != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<bool>(oa, "Trim", bool.Parse(((ComboBoxItem)this.oaTrim.SelectedItem).Content.ToString())));
                    }
                }
                if (commands.Count > 0)
                {
                    this.Controller.Command = new MacroCommand(commands);
                    this.Controller.ExecuteCommand();
                    this.UpdateBindings();
                }
            }
        }

        /// <summary>
        /// Parses the content as a DefaultValue member name and writes it to every selected
        /// OutputAlpha, under the same guards as the other combo boxes.
        /// </summary>
        private void oaDefaultValue_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement tb in this.SelectionManager.SelectedItems)
                {
                    OutputAlpha oa = tb.Tag as OutputAlpha;
                    if (oa != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand<DefaultValue>(oa, "DefaultValue", (DefaultValue)Enum.Parse(typeof(DefaultValue), ((ComboBoxItem)this.oaDefaultValue.SelectedItem).Content.ToString())));
                    }
                }
                if (commands.Count > 0)
                {
                    this.Controller.Command = new MacroCommand(commands);
                    this.Controller.ExecuteCommand();
                    this.UpdateBindings();
                }
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public void CreateBindings()
        {
            // Set before any binding is created, because binding a SelectedIndex can fire the
            // combo box SelectionChanged handlers, which check this flag.
            mInitialising = true;

            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.ParamNameProperty, oaParamName, TextBox.TextProperty, ConverterFactory.GetParamNameToStringConverter(), true);
            // Length and Precision use validation rules, greater than zero and zero or more,
            // matching the checks in their LostFocus handlers; the other controls go through
            // converters instead.
            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.LengthProperty, oaLength, TextBox.TextProperty, ValidationRuleFactory.GetIntegerGreaterZeroValidationRule());
            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.PrecisionProperty, oaPrecision, TextBox.TextProperty, ValidationRuleFactory.GetIntegerGreaterEqualZeroValidationRule());
            // The combo boxes bind SelectedIndex, so each converter maps the model value to an
            // item position in its combo box.
            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.AlignmentProperty, oaAlignment, Selector.SelectedIndexProperty, ConverterFactory.GetAlignmentToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.ShowTailProperty, oaShowTail, Selector.SelectedIndexProperty, ConverterFactory.GetBoolToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.LengthCheckProperty, oaLengthCheck, Selector.SelectedIndexProperty, ConverterFactory.GetBoolToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.TrimProperty, oaTrim, Selector.SelectedIndexProperty, ConverterFactory.GetBoolToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.DisplayFormatProperty, oaDisplayFormat, Selector.SelectedIndexProperty, ConverterFactory.GetDisplayFormatToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mOutputAlpha, OutputAlpha.DefaultValueProperty, oaDefaultValue, Selector.SelectedIndexProperty, ConverterFactory.GetDefaultValueToSelectedIndexConverter(), true);
            // Cleared only after the last binding, so the handlers ignore every programmatic index
            // change above.
            mInitialising = false;
        }

        /// <summary>
        /// Rebuilds all bindings from scratch; handlers call this after executing so the controls
        /// show the model as changed.
        /// </summary>
        public void UpdateBindings()
        {
            this.CreateBindings();
        }
    }
}
