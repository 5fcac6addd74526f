/*
 * Edits procedure parameter properties, applying each change to every selected item whose Tag is a
 * ProcParam, not only to the one shown. Setting ProcParam rebuilds the expected-value inputs to
 * suit its comparison operator: one box, or a min box and a max box for BETWEEN. CreateBindings
 * then binds the shown parameter to the inputs and must follow that rebuild, since it indexes the
 * generated boxes. Each LostFocus or SelectionChanged handler collects one update command per
 * selected parameter into a MacroCommand, runs it through ViewManager's controller, and rebinds
 * where the change alters how values appear.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Models.Procedure;
using SatmonPageEditor.Commands.Procedure;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views;
using SatmonPageEditor.Views.Procedure;
using SatmonPageEditor.Controllers;
using ICommand = SatmonPageEditor.Commands.ICommand;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for ProcParamProperties.xaml
    /// </summary>
    public partial class ProcParamProperties : UserControl
    {
        /// <summary>
        /// Casts the application's main window on every access; used here to reach the Database
        /// that resolves parameter names.
        /// </summary>
        public MainWindow MainWindow
        {
            get 
            {
                return ((MainWindow)Application.Current.MainWindow);
            }
        }

        /// <summary>
        /// Parameter whose values the inputs are bound to; edits themselves go to the whole
        /// selection.
        /// </summary>
        private ProcParam mProcParam;
        private static ProcParamProperties mProcParamProperties;

        /// <summary>
        /// Same lazy single-panel pattern: created on first access, with a constructor that is not
        /// public.
        /// </summary>
        public static ProcParamProperties Instance
        {
            get
            {
                if (mProcParamProperties == null)
                {
                    mProcParamProperties = new ProcParamProperties();
                }
                return mProcParamProperties;
            }
        }
        /// <summary>
        /// Track the labels and boxes this class added, so the next rebuild removes exactly these
        /// and leaves the grid's other children alone.
        /// </summary>
        List<Label> mExpectedValueLabelList = new List<Label>();
        List<MyTextBox> mExpectedValueTextBoxList = new List<MyTextBox>();
        /// <summary>
        /// True while CreateBindings runs; setting the operator combo's SelectedIndex there can
        /// raise SelectionChanged, and this flag stops that handler from issuing commands or
        /// recursing into another rebuild.
        /// </summary>
        bool mInitialising;

        ProcParamProperties()
        {
            InitializeComponent();
        }

		public ProcParam ProcParam
		{
            set
            {
                // Only the expected-value controls are rebuilt here and no bindings are made, so
                // callers must call CreateBindings or UpdateBindings after setting a parameter.
                mProcParam = value;
                this.SetupExpectedValueControls();
            }
            get
            {
                return mProcParam;
            }
        }

        private void SetupExpectedValueControls()
        {
            // Old controls are removed before the lists are cleared; clearing first would lose
            // track of them and leave stale inputs in the grid.
            foreach(Label label in mExpectedValueLabelList)
            {
                this.expectedValueGrid.Children.Remove(label);
            }
            foreach (MyTextBox textBox in mExpectedValueTextBoxList)
            {
                this.expectedValueGrid.Children.Remove(textBox);
            }
            mExpectedValueLabelList.Clear();
            mExpectedValueTextBoxList.Clear();

            // BETWEEN puts labels in column 0 and boxes in column 1 on rows 0 and 1, both boxes
            // sharing the min/max handler; any other operator uses row 0 only. mProcParam must be
            // non-null here because Operator is read.
            if (mProcParam.Operator == ComparisonOperator.BETWEEN)
            {
                AddLabel("Expected min value:", 0, 0);
                AddLabel("Expected max value:", 1, 0);
                AddTextBox(0, 1, new RoutedEventHandler(procParamExpectedMinMaxValue_LostFocus));
                AddTextBox(1, 1, new RoutedEventHandler(procParamExpectedMinMaxValue_LostFocus));
            }
            else
            {
                AddLabel("Expected value:", 0, 0);
                AddTextBox(0, 1, new RoutedEventHandler(procParamExpectedValue_LostFocus));
            }

        }
  
        private void AddLabel(string text, int row, int column)
        {
            Label expectedValueLabel = new Label();
            expectedValueLabel.Content = text;
            mExpectedValueLabelList.Add(expectedValueLabel);
            Grid.SetRow(expectedValueLabel, row);
            Grid.SetColumn(expectedValueLabel, column);
            this.expectedValueGrid.Children.Add(expectedValueLabel);
        }

        private void AddTextBox(int row, int column, RoutedEventHandler eh)
        {
            MyTextBox textBox = new MyTextBox();
            // A null handler leaves the box with no LostFocus handler attached.
            if(eh != null)
            {
                textBox.LostFocus += eh;
            }
            mExpectedValueTextBoxList.Add(textBox);
            Grid.SetRow(textBox, row);
            Grid.SetColumn(textBox, column);
            this.expectedValueGrid.Children.Add(textBox);
        }

        public SelectionManager SelectionManager
        {
            get
            {
                return ViewManager.Instance.SelectionManager;
            }
        }

        public ProcController Controller
        {
            get
            {
                return ViewManager.Instance.Controller;
            }
        }

        private void procParamName_LostFocus(object sender, RoutedEventArgs e)
        {
            List<ICommand> updatePropertyCommandList = new List<ICommand>();
            foreach (FrameworkElement frameworkElement in SelectionManager.SelectedItems)
            {
                ProcParam param = frameworkElement.Tag as ProcParam;
                if(param != null)
                {
                    // The typed text is resolved through the main window's Database.GetMnemonic,
                    // and that result, not the raw text, becomes ParamName for each selected
                    // parameter.
                    updatePropertyCommandList.Add(UpdatePropertyCommandFactory.CreateCommand(param, "ParamName", MainWindow.Database.GetMnemonic(procParamName.Text)));
                }
            }
            // If no selected item carries a ProcParam, an empty MacroCommand is still executed.
            Controller.Command = new MacroCommand(updatePropertyCommandList);
            Controller.ExecuteCommand();

            // Rebinds so the box shows the stored name through the name-to-string converter
            // instead of the typed text.
            this.UpdateBindings();
        }

        private void procParamExpectedText_LostFocus(object sender, RoutedEventArgs e)
        {
            List<ICommand> updatePropertyCommandList = new List<ICommand>();
            foreach (FrameworkElement frameworkElement in SelectionManager.SelectedItems)
            {
                ProcParam param = frameworkElement.Tag as ProcParam;
                if (param != null)
                {
                    updatePropertyCommandList.Add(UpdatePropertyCommandFactory.CreateCommand(param, "ExpectedText", procParamExpectedText.Text));
                }
            }
            Controller.Command = new MacroCommand(updatePropertyCommandList);
            Controller.ExecuteCommand();
        }

        private void procParamExpectedValue_LostFocus(object sender, RoutedEventArgs e)
        {
            List<ICommand> updatePropertyCommandList = new List<ICommand>();
            foreach (FrameworkElement frameworkElement in SelectionManager.SelectedItems)
            {
                ProcParam param = frameworkElement.Tag as ProcParam;
                if (param != null)
                {
                    // If the text is not a number, it is wrapped in double quotes: abc becomes
                    // "abc", and "abc becomes "abc". Because the box text is rewritten and turned
                    // red, the value stored below is the quoted one. Numbers such as 3.5 are
                    // stored unchanged.
                    string exp = mExpectedValueTextBoxList[0].Text.Trim();
                    double d;

                    // Double.TryParse uses the current culture, so whether text such as "3,5"
                    // counts as a number depends on the system's number format.
                    if (!Double.TryParse(exp, out d))
                    {
                        // We're crudely checking to see if the string has quotes.
                        if (!exp.StartsWith("\""))
                        {
                            exp = "\"" + exp;
                            mExpectedValueTextBoxList[0].Foreground = Brushes.Red;
                            mExpectedValueTextBoxList[0].Text = exp;
                        }
                        // A lone quote (as from empty text) is only the opening one.
                        if (!exp.EndsWith("\"") || exp.Length == 1)
                        {
                            exp += "\"";
                            mExpectedValueTextBoxList[0].Foreground = Brushes.Red;
                            mExpectedValueTextBoxList[0].Text = exp;
                        }
                    }

                    // The box is rewritten while handling the first selected parameter, so later
                    // iterations find the text already quoted and every selected parameter gets
                    // the same value.
                    updatePropertyCommandList.Add(UpdatePropertyCommandFactory.CreateCommand(param, "Expected", mExpectedValueTextBoxList[0].Text));
                }
            }
            Controller.Command = new MacroCommand(updatePropertyCommandList);
            Controller.ExecuteCommand();
        }

        private void procParamExpectedMinMaxValue_LostFocus(object sender, RoutedEventArgs e)
        {
            List<ICommand> updatePropertyCommandList = new List<ICommand>();
            foreach (FrameworkElement frameworkElement in SelectionManager.SelectedItems)
            {
                ProcParam param = frameworkElement.Tag as ProcParam;
                if (param != null)
                {
                    // Min and max are joined with a comma: 10 and 20 become "10,20"; neither part
                    // is checked or quoted here.
                    string minMax = mExpectedValueTextBoxList[0].Text + "," + mExpectedValueTextBoxList[1].Text;
                    updatePropertyCommandList.Add(UpdatePropertyCommandFactory.CreateCommand(param, "Expected", minMax));
                }
            }
            Controller.Command = new MacroCommand(updatePropertyCommandList);
            Controller.ExecuteCommand();
            // Rebinding makes both boxes read their parts back from the stored Expected value
            // through the min and max converters.
            this.UpdateBindings();
        }

        private void procParamOperator_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising)
            {
                // During undo or redo the operator change is not recorded again as a new command,
                // but the inputs are still rebuilt below to match the new operator.
                if (!ControllerBase.UndoOrRedoInProgress)
                {
                    List<ICommand> updatePropertyCommandList = new List<ICommand>();
                    foreach (FrameworkElement frameworkElement in SelectionManager.SelectedItems)
                    {
                        ProcParam param = frameworkElement.Tag as ProcParam;
                        if (param != null)
                        {
                            // The chosen item's text is parsed as a ComparisonOperator name, so
                            // each combo item's content must match a member name exactly, such as
                            // BETWEEN.
                            updatePropertyCommandList.Add(UpdatePropertyCommandFactory.CreateCommand(param, "Operator", (ComparisonOperator)Enum.Parse(typeof(ComparisonOperator), ((ComboBoxItem)procParamOperator.SelectedItem).Content.ToString())));
                        }
                    }
                    // With no ProcParam in the selection, no command is run, unlike the other
                    // handlers.
                    if(updatePropertyCommandList.Count > 0)
                    {
                        Controller.Command = new MacroCommand(updatePropertyCommandList);
                        Controller.ExecuteCommand();
                    }
                }
                // Rebuild comes before rebinding: switching to or from BETWEEN changes how many
                // boxes exist, and CreateBindings indexes them.
                this.SetupExpectedValueControls();
                this.UpdateBindings();
            }
        }

        private void procParamHotlink_LostFocus(object sender, RoutedEventArgs e)
        {
            List<ICommand> updatePropertyCommandList = new List<ICommand>();
            foreach (FrameworkElement frameworkElement in SelectionManager.SelectedItems)
            {
                ProcParam param = frameworkElement.Tag as ProcParam;
                if (param != null)
                {
                    updatePropertyCommandList.Add(UpdatePropertyCommandFactory.CreateCommand(param, "Hotlink", procParamHotlink.Text));
                }
            }
            Controller.Command = new MacroCommand(updatePropertyCommandList);
            Controller.ExecuteCommand();
        }

        public void CreateBindings()
        {
            mInitialising = true;
            DataBindingUtils.CreateBinding(mProcParam, ProcParam.ParamNameProperty, procParamName, TextBox.TextProperty, ConverterFactory.GetParamNameToStringConverter(),true);
            DataBindingUtils.CreateBinding(mProcParam, ProcParam.ExpectedTextProperty, procParamExpectedText, TextBox.TextProperty);

            // The box count must match the operator: BETWEEN needs the two boxes from
            // SetupExpectedValueControls, both bound to Expected and split by the min and max
            // converters; otherwise only box 0 exists and shows Expected unconverted.
            if(mProcParam.Operator == ComparisonOperator.BETWEEN)
            {
                DataBindingUtils.CreateBinding(mProcParam, ProcParam.ExpectedProperty, mExpectedValueTextBoxList[0], TextBox.TextProperty, ConverterFactory.GetExpectedMinValueToStringConverter(),true);
                DataBindingUtils.CreateBinding(mProcParam, ProcParam.ExpectedProperty, mExpectedValueTextBoxList[1], TextBox.TextProperty, ConverterFactory.GetExpectedMaxValueToStringConverter(),true);
            }
            else
            {
                DataBindingUtils.CreateBinding(mProcParam, ProcParam.ExpectedProperty, mExpectedValueTextBoxList[0], TextBox.TextProperty);
            }
            
            // The operator is bound to the combo's SelectedIndex through a converter, which is why
            // mInitialising stays raised for this whole method.
            DataBindingUtils.CreateBinding(mProcParam, ProcParam.OperatorProperty, procParamOperator, Selector.SelectedIndexProperty, ConverterFactory.GetComparisonOperatorToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mProcParam, ProcParam.HotlinkProperty, procParamHotlink, TextBox.TextProperty);
            mInitialising = false;
        }

        public void UpdateBindings()
        {
            // Rebinding is a full CreateBindings call; it does not rebuild the expected-value
            // controls.
            this.CreateBindings();
        }
    }
}
