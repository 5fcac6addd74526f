/*
 * Property panel for time plots whose fields are bound to one TimePlot, while every edit builds
 * one update command per TimePlot in the current selection, wraps them in a MacroCommand and runs
 * it through the plot controller. Y min, Y max and the Y transform use Validating and Validated
 * events wired in the constructor, so a logarithmic scale cannot be combined with a non-positive
 * bound. The mInitialising flag and ControllerBase.UndoOrRedoInProgress keep combo box changes
 * made by rebinding or by undo and redo from issuing new commands. Setting Plot does not rebind,
 * so CreateBindings must be called afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views;
using SatmonPageEditor.Views.Plot;

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for TimePlotProperties.xaml
    /// </summary>
    public partial class TimePlotProperties : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Plot the fields are bound to; it is not used to pick which plots a change applies to,
        /// since every handler walks the current selection instead.
        /// </summary>
        private TimePlot mTimePlot;

        /// <summary>
        /// True only while CreateBindings runs; the transform and auto-scale handlers check it so
        /// that selections set by the bindings are not turned into commands.
        /// </summary>
        private bool mInitialising = false;

        #endregion

        #region Singleton

        private static TimePlotProperties mTimePlotProperties;

        public static TimePlotProperties Instance
        {
            get
            {
                if (mTimePlotProperties == null)
                {
                    mTimePlotProperties = new TimePlotProperties();
                }
                return mTimePlotProperties;
            }
        }

        /// <summary>
        /// Validating handlers cancel with a reason when a value breaks the logarithmic rule, and
        /// Validated handlers issue the update commands.
        /// </summary>
        private TimePlotProperties()
        {
            InitializeComponent();

            this.timePlotYTransform.Validating += this.timePlotYTransform_Validating;
            this.timePlotYTransform.Validated += this.timePlotYTransform_Validated;
            this.timePlotYTransform.UpdateBinding += this.timePlotYTransform_UpdateBinding;

            this.timePlotYMin.Validating += this.timePlotYMin_Validating;
            this.timePlotYMin.Validated += this.timePlotYMin_Validated;

            this.timePlotYMax.Validating += this.timePlotYMax_Validating;
            this.timePlotYMax.Validated += this.timePlotYMax_Validated;
        }

        #endregion

        #region Properties

        private PlotController Controller
        {
            get
            {
                return ViewManager.Instance.Controller;
            }
        }

        /// <summary>
        /// Selected items are FrameworkElements whose Tag carries the model object; the handlers
        /// keep only those whose Tag is a TimePlot.
        /// </summary>
        private SelectionManager SelectionManager
        {
            get
            {
                return ViewManager.Instance.SelectionManager;
            }
        }

        /// <summary>
        /// Only stores the plot; the fields keep showing the old one until CreateBindings or
        /// UpdateBindings runs.
        /// </summary>
        public TimePlot Plot
        {
            get
            {
                return mTimePlot;
            }
            set
            {
                mTimePlot = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// When no selected item holds a TimePlot, the list stays empty and an empty MacroCommand
        /// is still executed.
        /// </summary>
        private void timePlotTitle_LostFocus(object sender, RoutedEventArgs e)
        {

            List<ICommand> commands = new List<ICommand>();
            foreach (FrameworkElement item in SelectionManager.SelectedItems)
            {
                TimePlot tp = item.Tag as TimePlot;
                if (tp != null)
                {
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand(tp,
                       "Title", timePlotTitle.Text));
                }
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();
        }

        /// <summary>
        /// Example: "0.5" sets RelHeight to 0.5 on every selected plot, while "0", "-1" or
        /// unparsable text issue nothing.
        /// </summary>
        private void timePlotRelHeight_LostFocus(object sender, RoutedEventArgs e)
        {

            double relHeight = 0.0;
            if( Double.TryParse(timePlotRelHeight.Text, out relHeight)
                && (relHeight > 0.0))
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    TimePlot tp = item.Tag as TimePlot;
                    if (tp != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(tp,
                           "RelHeight", relHeight));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// The typed value is applied to every selected TimePlot; unparsable text produces no
        /// command.
        /// </summary>
        private void timePlotYMin_Validated(object sender, EventArgs args)
        {
            
            double yMin = 0.0;
            if (Double.TryParse(timePlotYMin.Text, out yMin))
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    TimePlot tp = item.Tag as TimePlot;
                    if (tp != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(tp,
                           "YMin", yMin));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// The combo's index is compared with the enum value, so item order must follow ScaleMode's
        /// numbering. Example: a selected plot on Log with "0" typed is cancelled; unparsable text
        /// is not cancelled here but issues nothing in Validated.
        /// </summary>
        private void timePlotYMin_Validating(object sender, CancelEventArgs args)
        {
            // if any selected plot is logarithmic, YMin cannot be <= 0
            if (this.timePlotYTransform.SelectedIndex == (int)ScaleMode.Log ||
                SelectionManager.SelectedItems.Exists(item =>
                    item.Tag is TimePlot tp && tp.YTransform == ScaleMode.Log))
            {
                double yMin = 0.0;
                if (Double.TryParse(timePlotYMin.Text, out yMin) && yMin <= 0)
                {
                    args.Cancel = true;
                    args.Reason = "YMin cannot be equal or less than 0 for logarithmic plots";
                }
            }
        }

        /// <summary>
        /// Mirrors the YMin handler, setting YMax on every selected TimePlot.
        /// </summary>
        private void timePlotYMax_Validated(object sender, EventArgs args)
        {
            double yMax = 0.0;
            if (Double.TryParse(timePlotYMax.Text, out yMax))
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    TimePlot tp = item.Tag as TimePlot;
                    if (tp != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(tp,
                           "YMax", yMax));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// Same rule and index comparison as the YMin check, applied to the YMax text.
        /// </summary>
        private void timePlotYMax_Validating(object sender, CancelEventArgs args)
        {
            // if any selected plot is logarithmic, YMax cannot be <= 0
            if (this.timePlotYTransform.SelectedIndex == (int)ScaleMode.Log ||
                SelectionManager.SelectedItems.Exists(item =>
                    item.Tag is TimePlot tp && tp.YTransform == ScaleMode.Log))
            {
                double yMax = 0.0;
                if (Double.TryParse(timePlotYMax.Text, out yMax) && yMax <= 0)
                {
                    args.Cancel = true;
                    args.Reason = "YMax cannot be equal or less than 0 for logarithmic plots";
                }
            }
        }

        /// <summary>
        /// After the commands run, the bindings are rebuilt so every field is refreshed from
        /// mTimePlot; the guard keeps that rebuild and undo or redo from issuing a second transform
        /// command.
        /// </summary>
        private void timePlotYTransform_Validated(object sender, EventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    TimePlot tp = item.Tag as TimePlot;
                    if (tp != null)
                    {
                        // The item text is parsed as a ScaleMode name, so each item Content must
                        // match an enum member exactly, for example "Log" and not "Logarithmic".
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(tp,
                            "YTransform",
                            (ScaleMode)Enum.Parse(typeof(ScaleMode),
                            (this.timePlotYTransform.SelectedItem as ComboBoxItem).Content.ToString())));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();

                UpdateBindings();
            }
        }

        /// <summary>
        /// Checks the plots' stored YMin and YMax, not the text in the boxes. Example: a selected
        /// plot with YMin 0 blocks switching to Log until its bounds are raised.
        /// </summary>
        private void timePlotYTransform_Validating(object sender, CancelEventArgs args)
        {
            // if Y-axis is logarithmic, no selected plot may have YMin or YMax <= 0
            if (this.timePlotYTransform.SelectedIndex == (int)ScaleMode.Log)
            {
                if (SelectionManager.SelectedItems.Exists(item =>
                    item.Tag is TimePlot tp && (tp.YMin <= 0 || tp.YMax <= 0)))
                {
                    args.Cancel = true;
                    args.Reason = "YMin or YMax cannot be equal or less than 0 for logarithmic plots";
                }
            }
        }

        /// <summary>
        /// Refreshes every field from mTimePlot when the transform control asks for it.
        /// </summary>
        private void timePlotYTransform_UpdateBinding(object sender, EventArgs args)
        {
            UpdateBindings();
        }

        /// <summary>
        /// Boolean.Parse needs item content reading "True" or "False" in any letter case; other
        /// text throws.
        /// </summary>
        private void timePlotYAutoScaleEnabled_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    TimePlot tp = item.Tag as TimePlot;
                    if (tp != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(tp,
                            "YAutoScaleEnabled",
                            Boolean.Parse((this.timePlotYAutoScaleEnabled
                                .SelectedItem as ComboBoxItem).Content.ToString())));

                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();

                UpdateBindings();
            }
        }

        /// <summary>
        /// Item content must name an AutoScalerMode member exactly, or Enum.Parse throws.
        /// </summary>
        private void timePlotYAutoScaleMode_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
            {
                List<ICommand> commands = new List<ICommand>();
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    TimePlot tp = item.Tag as TimePlot;
                    if (tp != null)
                    {
                        commands.Add(UpdatePropertyCommandFactory.CreateCommand(tp,
                            "YAutoScaleMode",
                            (AutoScalerMode)Enum.Parse(typeof(AutoScalerMode),
                            (this.timePlotYAutoScaleMode.SelectedItem as ComboBoxItem).Content.ToString())));
                    }
                }

                Controller.Command = new MacroCommand(commands);
                Controller.ExecuteCommand();

                UpdateBindings();
            }
        }

        /// <summary>
        /// Any caption text, including an empty one, is written to every selected TimePlot.
        /// </summary>
        private void timePlotYScaleCaption_LostFocus(object sender, RoutedEventArgs e)
        {
            List<ICommand> commands = new List<ICommand>();
            foreach (FrameworkElement item in SelectionManager.SelectedItems)
            {
                TimePlot tp = item.Tag as TimePlot;
                if (tp != null)
                {
                    commands.Add(UpdatePropertyCommandFactory.CreateCommand(tp,
                        "YScaleCaption", timePlotYScaleCaption.Text));
                }
            }

            Controller.Command = new MacroCommand(commands);
            Controller.ExecuteCommand();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The combo boxes bind SelectedIndex through converters that map the enum or bool values
        /// to item positions; mInitialising stays true throughout so the selection changes this
        /// causes are ignored.
        /// </summary>
        public void CreateBindings()
        {
            mInitialising = true;

            DataBindingUtils.CreateBinding(mTimePlot, PlotBase.TitleProperty,
                this.timePlotTitle, TextBox.TextProperty);
            DataBindingUtils.CreateBinding(mTimePlot, PlotBase.RelHeightProperty,
                this.timePlotRelHeight, TextBox.TextProperty,
                ValidationRules.ValidationRuleFactory.GetDoubleGreaterZeroValidationRule());

            DataBindingUtils.CreateBinding(mTimePlot, TimePlot.YMinProperty,
                this.timePlotYMin, TextBox.TextProperty,
                ValidationRules.ValidationRuleFactory.GetDoubleValidationRule());
            
            DataBindingUtils.CreateBinding(mTimePlot, TimePlot.YMaxProperty,
                this.timePlotYMax, TextBox.TextProperty,
                ValidationRules.ValidationRuleFactory.GetDoubleValidationRule());
            
            DataBindingUtils.CreateBinding(mTimePlot, TimePlot.YTransformProperty,
                this.timePlotYTransform, Selector.SelectedIndexProperty,
                ConverterFactory.GetScaleModeToSelectedIndexConverter(), true);

            DataBindingUtils.CreateBinding(mTimePlot, TimePlot.YAutoScaleEnabledProperty,
                this.timePlotYAutoScaleEnabled, Selector.SelectedIndexProperty,
                ConverterFactory.GetBoolToSelectedIndexConverter(), true);

            DataBindingUtils.CreateBinding(mTimePlot, TimePlot.YAutoScaleModeProperty,
                this.timePlotYAutoScaleMode, Selector.SelectedIndexProperty,
                ConverterFactory.GetAutoScalerModeToSelectedIndexConverter(), true);

            DataBindingUtils.CreateBinding(mTimePlot, TimePlot.YScaleCaptionProperty,
                this.timePlotYScaleCaption, TextBox.TextProperty);

            mInitialising = false;
        }

        /// <summary>
        /// Public so callers can refresh the fields after the plot changes.
        /// </summary>
        public void UpdateBindings()
        {
            CreateBindings();
        }

        #endregion
    }
}
