/*
 * Edits the properties of polar plots from one shared panel. Each edit handler reads a control's
 * text or combo-box item and builds one property-update command per selected element whose Tag is
 * a PolarPlot. It wraps those commands in a MacroCommand and hands it to the plot controller to
 * execute. Validating handlers reject R limits, or a logarithmic R transform, that would leave a
 * zero or negative limit; the matching Validated handlers then apply the value. CreateBindings
 * binds the controls to the plot held in Plot and sets mInitialising while it runs, so combo-box
 * handlers ignore the selection changes that binding causes.
 */
using SatmonPageEditor.Commands;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SatmonPageEditor.UserControls
{
    public partial class PolarPlotProperties
    {
        #region Member Data

        /// <summary>
        /// Binding source for CreateBindings. It must be set through Plot before bindings are
        /// created, and a new value takes effect only on the next CreateBindings or UpdateBindings.
        /// </summary>
        private PolarPlot mPolarPlotModel;
        /// <summary>
        /// True only while CreateBindings runs. The combo-box handlers check it so that values
        /// pushed into the controls by binding don't produce commands; the text-box handlers don't
        /// check it.
        /// </summary>
        private bool mInitialising = false;

        /// <summary>
        /// Backing field for Instance; stays null until the first access.
        /// </summary>
        private static PolarPlotProperties mPolarPlotProperties = null;

        #endregion

        #region Singleton Implementation

        public static PolarPlotProperties Instance
        {
            get
            {
                // Created on first access and reused after that, so the constructor's event
                // subscriptions happen once per process.
                if (mPolarPlotProperties == null)
                {
                    mPolarPlotProperties = new PolarPlotProperties();
                }
                return mPolarPlotProperties;
            }
        }
        #endregion
        /// <summary>Constructor</summary>
        private PolarPlotProperties()
        {
            InitializeComponent();
            // RTransform gets Validating, Validated and UpdateBinding handlers, while RMin and
            // RMax get only Validating and Validated. A Validating handler rejects a value by
            // setting Cancel and Reason, and the Validated handler applies it.
            polarPlotRTransform.Validating += polarPlotRTransform_Validating;
            polarPlotRTransform.Validated += polarPlotRTransform_Validated;
            polarPlotRTransform.UpdateBinding += polarPlotRTransform_UpdateBinding;
            polarPlotRMin.Validating += polarPlotRMin_Validating;
            polarPlotRMin.Validated += polarPlotRMin_Validated;
            polarPlotRMax.Validating += polarPlotRMax_Validating;
            polarPlotRMax.Validated += polarPlotRMax_Validated;
        }

        #region Properties

        /// <summary>Access to PlotController instance.</summary>
        private PlotController Controller
        {
            get
            {
                // Looked up through ViewManager on every access rather than cached in this panel.
                return Views.Plot.ViewManager.Instance.Controller;
            }
        }

        /// <summary>Access to SelectionManager instance.</summary>
        private Views.Plot.SelectionManager SelectionManager
        {
            get
            {
                return Views.Plot.ViewManager.Instance.SelectionManager;
            }
        }

        /// <summary>
        /// Access to the plot which is shown by this property browser.
        /// </summary>
        public PolarPlot Plot { get => mPolarPlotModel; set => mPolarPlotModel = value; }

        #endregion

        private void polarPlotTitle_LostFocus(object sender, RoutedEventArgs e)
        {
            // Every edit handler follows this pattern: one command per selected element whose Tag
            // is a PolarPlot, with other elements skipped. If none qualify, an empty MacroCommand
            // is still set and executed.
            List<ICommand> commands = new List<ICommand>();
            foreach (FrameworkElement FE in SelectionManager.SelectedItems)
            {
                PolarPlot polarPlot = FE.Tag as PolarPlot;
                if (polarPlot != null)
                {
                    // The text is passed unchanged, an empty string included.
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "Title", polarPlotTitle.Text));
                }
            }
            // Grouping the commands lets the controller run an edit across a multi-selection as
            // one command.
            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();
        }

        private void polarPlotRelHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            double RelHeight = 0.0;
            // Text that doesn't parse (current culture), or that parses to zero or less, is
            // ignored silently. For example, "0" and "-1" change nothing, while "1.5" sets
            // RelHeight to 1.5 on every selected polar plot.
            if (double.TryParse(polarPlotRelHeight.Text, out RelHeight))
            {
                if (RelHeight > 0)
                {
                    List<ICommand> commands = new List<ICommand>();
                    foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                    {
                        PolarPlot polarPlot = FE.Tag as PolarPlot;
                        if (polarPlot != null)
                        {
                            commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "RelHeight", RelHeight));
                        }
                    }
                    Controller.Command = new MacroCommand(commands);
                    Controller.ExecuteCommand();
                }
            }
        }

        private void polarPlotRMin_Validated(object sender, System.EventArgs args)
        {
            double RMin = 0;
            // Unparseable text applies nothing. The positive-value rule for logarithmic plots is
            // enforced in polarPlotRMin_Validating, not here.
            if (double.TryParse(polarPlotRMin.Text, out RMin))
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                {
                    PolarPlot polarPlot = FE.Tag as PolarPlot;
                    if (polarPlot != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "RMin", RMin));
                    }
                }
                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Only enforced while R Transform, or that of any selected plot, is Logarithmic (index 2).
        /// Text that does not parse is left to the binding's double validation rule rather than
        /// being cancelled here.
        /// </summary>
        private void polarPlotRMin_Validating(object sender, CancelEventArgs args)
        {
            // Either the panel's combo box shows Logarithmic, or a selected plot already uses
            // ScaleMode.Log. Example: combo at Linear, one selected plot on Log, text "-5"; the
            // second clause holds and -5 <= 0, so the edit is cancelled.
            if (polarPlotRTransform.SelectedIndex == 2 || SelectionManager.SelectedItems.Exists(FE => FE.Tag is PolarPlot polarPlot && polarPlot.RTransform == ScaleMode.Log))
            {
                double RMin = 0;
                if (double.TryParse(polarPlotRMin.Text, out RMin))
                {
                    // Zero is rejected as well as negatives, since a log scale has no position for
                    // 0.
                    if (RMin <= 0)
                    {
                        args.Cancel = true;
                        args.Reason = "RMin cannot be equal or less than 0 for logarithmic plots";
                    }
                }
            }
        }

        private void polarPlotRMax_Validated(object sender, System.EventArgs args)
        {
            double RMax = 0;
            // Unparseable text applies nothing.
            if (double.TryParse(polarPlotRMax.Text, out RMax))
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                {
                    PolarPlot polarPlot = FE.Tag as PolarPlot;
                    if (polarPlot != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "RMax", RMax));
                    }
                }
                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Same rule as RMin: under a logarithmic R Transform (index 2) of the panel or any selected
        /// plot, RMax must be strictly positive.
        /// </summary>
        private void polarPlotRMax_Validating(object sender, CancelEventArgs args)
        {
            // Tests the same two conditions as for RMin: combo index 2, or any selected plot whose
            // RTransform is ScaleMode.Log.
            if (polarPlotRTransform.SelectedIndex == 2 || SelectionManager.SelectedItems.Exists(FE => FE.Tag is PolarPlot polarPlot && polarPlot.RTransform == ScaleMode.Log))
            {
                double RMax = 0;
                if (double.TryParse(polarPlotRMax.Text, out RMax))
                {
                    if (RMax <= 0)
                    {
                        args.Cancel = true;
                        args.Reason = "RMax cannot be equal or less than 0 for logarithmic plots";
                    }
                }
            }
        }

        private void polarPlotRTransform_Validated(object sender, System.EventArgs e)
        {
            // When mInitialising is set, CreateBindings is pushing the model's value into the
            // combo box, so no command is built.
            if (!mInitialising)
            {
                // While ControllerBase reports an undo or redo in progress, no command is built
                // here, so a change arising from that operation doesn't create another command.
                if (!ControllerBase.UndoOrRedoInProgress)
                {
                    List<ICommand> commands = new List<ICommand>();
                    foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                    {
                        PolarPlot polarPlot = FE.Tag as PolarPlot;
                        if (polarPlot != null)
                        {
                            // The selected ComboBoxItem's Content text must exactly name a
                            // ScaleMode member (for example "Log" gives ScaleMode.Log), because
                            // Enum.Parse is case-sensitive here and throws ArgumentException
                            // otherwise. A selected item is required.
                            commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "RTransform", (ScaleMode)Enum.Parse(typeof(ScaleMode), ((System.Windows.Controls.ComboBoxItem)polarPlotRTransform.SelectedItem).Content.ToString())));
                        }
                    }
                    Controller.Command = new MacroCommand(commands);
                    Controller.ExecuteCommand();
                    // Rebinds the whole panel after the command, so every control shows the
                    // model's values; mInitialising suppresses the selection events this raises.
                    UpdateBindings();
                }
            }
        }

        /// <summary>
        /// Switching R Transform to Logarithmic (index 2, the third item in the combo box) is
        /// refused while the current RMin or RMax of any selected plot is zero or negative, because
        /// those limits cannot be placed on a log scale.
        /// </summary>
        private void polarPlotRTransform_Validating(object sender, CancelEventArgs args)
        {
            if (polarPlotRTransform.SelectedIndex == 2)
            {
                // Tests each selected plot's stored limits, not the text currently in the RMin and
                // RMax boxes. Example: a plot with RMin 0 and RMax 10 cancels the switch, while
                // RMin 1 and RMax 10 allows it.
                if (SelectionManager.SelectedItems.Exists(FE => FE.Tag is PolarPlot polarPlot && (polarPlot.RMin <= 0 || polarPlot.RMax <= 0)))
                {
                    args.Cancel = true;
                    args.Reason = "RMin or RMax cannot be equal or less than 0 for logarithmic plots";
                }
            }
        }

        private void polarPlotRTransform_UpdateBinding(object sender, System.EventArgs args)
        {
            // Raised by the RTransform control. Rebinding reloads every control from the model.
            UpdateBindings();
        }

        private void polarPlotRAutoScaleEnabled_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising)
            {
                if (!ControllerBase.UndoOrRedoInProgress)
                {
                    List<ICommand> commands = new List<ICommand>();
                    foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                    {
                        PolarPlot polarPlot = FE.Tag as PolarPlot;
                        if (polarPlot != null)
                        {
                            // Boolean.Parse accepts only "True" or "False" (case-insensitive,
                            // surrounding whitespace ignored), so the items' Content must read
                            // that way; anything else throws FormatException.
                            commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "RAutoScaleEnabled", Boolean.Parse(((System.Windows.Controls.ComboBoxItem)polarPlotRAutoScaleEnabled.SelectedItem).Content.ToString())));
                        }
                    }
                    Controller.Command = new MacroCommand(commands);
                    Controller.ExecuteCommand();
                    UpdateBindings();
                }
            }
        }

        private void polarPlotRAutoScaleMode_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising)
            {
                if (!ControllerBase.UndoOrRedoInProgress)
                {
                    List<ICommand> commands = new List<ICommand>();
                    foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                    {
                        PolarPlot polarPlot = FE.Tag as PolarPlot;
                        if (polarPlot != null)
                        {
                            // The selected item's Content text must exactly name an AutoScalerMode
                            // member, or Enum.Parse throws.
                            commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "RAutoScaleMode", (AutoScalerMode)Enum.Parse(typeof(AutoScalerMode), ((System.Windows.Controls.ComboBoxItem)polarPlotRAutoScaleMode.SelectedItem).Content.ToString())));
                        }
                    }
                    Controller.Command = new MacroCommand(commands);
                    Controller.ExecuteCommand();
                    UpdateBindings();
                }
            }
        }

        private void polarPlotPsiMin_LostFocus(object sender, RoutedEventArgs e)
        {
            double PsiMin = 0;
            // Any parseable double, negatives included, is applied to every selected polar plot;
            // unparseable text applies nothing.
            if (double.TryParse(polarPlotPsiMin.Text, out PsiMin))
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                {
                    PolarPlot polarPlot = FE.Tag as PolarPlot;
                    if (polarPlot != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "PsiMin", PsiMin));
                    }
                }
                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        private void polarPlotPsiMax_LostFocus(object sender, RoutedEventArgs e)
        {
            double PsiMax = 0;
            // Same as PsiMin: any parseable double is applied and unparseable text is ignored.
            if (double.TryParse(polarPlotPsiMax.Text, out PsiMax))
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                {
                    PolarPlot polarPlot = FE.Tag as PolarPlot;
                    if (polarPlot != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "PsiMax", PsiMax));
                    }
                }
                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        private void polarPlotPsiTransform_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising)
            {
                if (!ControllerBase.UndoOrRedoInProgress)
                {
                    List<ICommand> commands = new List<ICommand>();
                    foreach (FrameworkElement FE in SelectionManager.SelectedItems)
                    {
                        PolarPlot polarPlot = FE.Tag as PolarPlot;
                        if (polarPlot != null)
                        {
                            // Parsed the same way as RTransform, but no Validating handler is
                            // attached to this control.
                            commands.Add(UpdatePropertyCommandFactory.CreateCommand(polarPlot, "PsiTransform", (ScaleMode)Enum.Parse(typeof(ScaleMode), ((System.Windows.Controls.ComboBoxItem)polarPlotPsiTransform.SelectedItem).Content.ToString())));
                        }
                    }
                    Controller.Command = new MacroCommand(commands);
                    Controller.ExecuteCommand();
                    UpdateBindings();
                }
            }
        }

        public void CreateBindings()
        {
            // Set first so that handlers fired while bindings attach return without building
            // commands, then cleared at the end.
            mInitialising = true;
            DataBindingUtils.CreateBinding(mPolarPlotModel, PlotBase.TitleProperty, polarPlotTitle, Views.MyTextBox.TextProperty);
            // The rule allows any number greater than zero, the same bound the handler uses.
            DataBindingUtils.CreateBinding(mPolarPlotModel, PlotBase.RelHeightProperty, polarPlotRelHeight, Views.MyTextBox.TextProperty, ValidationRules.ValidationRuleFactory.GetDoubleGreaterZeroValidationRule());
            // RMin and RMax get only the general double rule here; the positive-under-log rule
            // comes from their Validating handlers.
            DataBindingUtils.CreateBinding(mPolarPlotModel, PolarPlot.RMinProperty, polarPlotRMin, Views.MyTextBox.TextProperty, ValidationRules.ValidationRuleFactory.GetDoubleValidationRule());
            DataBindingUtils.CreateBinding(mPolarPlotModel, PolarPlot.RMaxProperty, polarPlotRMax, Views.MyTextBox.TextProperty, ValidationRules.ValidationRuleFactory.GetDoubleValidationRule());
            // Combo boxes bind SelectedIndex through converters between the model's enum or bool
            // and an item position. Because of this, handlers elsewhere test SelectedIndex == 2
            // for the logarithmic transform.
            DataBindingUtils.CreateBinding(mPolarPlotModel, PolarPlot.RTransformProperty, polarPlotRTransform, System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, ConverterFactory.GetScaleModeToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mPolarPlotModel, PolarPlot.RAutoScaleEnabledProperty, polarPlotRAutoScaleEnabled, System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, ConverterFactory.GetBoolToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mPolarPlotModel, PolarPlot.RAutoScaleModeProperty, polarPlotRAutoScaleMode, System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, ConverterFactory.GetAutoScalerModeToSelectedIndexConverter(), true);
            DataBindingUtils.CreateBinding(mPolarPlotModel, PolarPlot.PsiMinProperty, polarPlotPsiMin, Views.MyTextBox.TextProperty, ValidationRules.ValidationRuleFactory.GetDoubleValidationRule());
            DataBindingUtils.CreateBinding(mPolarPlotModel, PolarPlot.PsiMaxProperty, polarPlotPsiMax, Views.MyTextBox.TextProperty, ValidationRules.ValidationRuleFactory.GetDoubleValidationRule());
            DataBindingUtils.CreateBinding(mPolarPlotModel, PolarPlot.PsiTransformProperty, polarPlotPsiTransform, System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, ConverterFactory.GetScaleModeToSelectedIndexConverter(), true);
            mInitialising = false;
        }

        public void UpdateBindings()
        {
            // Rebuilds every binding against the current mPolarPlotModel instead of refreshing the
            // existing ones. It is called after each combo-box command and from the RTransform
            // UpdateBinding event.
            CreateBindings();
        }

    }
}
