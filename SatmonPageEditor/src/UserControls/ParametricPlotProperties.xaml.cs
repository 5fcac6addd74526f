/*
 * Edits parametric plot properties from one shared panel. The text and combo boxes are bound to
 * the single plot given through Plot, but each edit becomes one property-update command per
 * selected ParametricPlot. These commands are bundled into a MacroCommand and run by the current
 * PlotController, so a change applies to the whole selection at once. Limit and transform edits
 * pass through a Validating/Validated pair: Validating can cancel with a reason when a log scale
 * would meet a limit at or below zero, and only a value that survives becomes a command. Combo-box
 * changes rebuild the bindings afterwards, and mInitialising is raised while bindings are built so
 * the change events they cause issue no commands.
 */
namespace SatmonPageEditor.UserControls
{
  using SatmonPageEditor.Commands;
  using SatmonPageEditor.Controllers;
  using SatmonPageEditor.Converters;
  using SatmonPageEditor.Models.Plot;
  using SatmonPageEditor.Utils;
  using SatmonPageEditor.ValidationRules;
  using SatmonPageEditor.Views;
  using SatmonPageEditor.Views.Plot;
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for ParametricPlotProperties.xaml
  /// </summary>
  public partial class ParametricPlotProperties : UserControl
  {
    /// <summary>
    /// The plot the bindings are built against. It must be set through Plot before CreateBindings
    /// runs.
    /// </summary>
    private ParametricPlot mParametricPlot;
    /// <summary>
    /// Raised only for the span of CreateBindings. The combo-box handlers check it and do nothing
    /// while it is true, so a new binding setting SelectedIndex is not taken for a user edit that
    /// would push commands onto the whole selection.
    /// </summary>
    private bool mInitialising;

    /// <summary>
    /// Private, so the panel is reached only through Instance. The title, relative height and
    /// auto-scale handlers are not subscribed in this constructor.
    /// </summary>
    private ParametricPlotProperties()
    {
      InitializeComponent();
      // The transform boxes get a third handler, UpdateBinding, which only rebuilds the bindings.
      // The four limit boxes get just the Validating/Validated pair.
      parametricPlotXTransform.Validating +=
        parametricPlotXTransform_Validating;
      parametricPlotXTransform.Validated +=
        parametricPlotXTransform_Validated;
      parametricPlotXTransform.UpdateBinding +=
        parametricPlotXTransform_UpdateBinding;

      parametricPlotXMin.Validating +=
        parametricPlotXMin_Validating;
      parametricPlotXMin.Validated +=
        parametricPlotXMin_Validated;
      parametricPlotXMax.Validating +=
        parametricPlotXMax_Validating;
      parametricPlotXMax.Validated +=
        parametricPlotXMax_Validated;

      parametricPlotYTransform.Validating +=
        parametricPlotYTransform_Validating;
      parametricPlotYTransform.Validated +=
        parametricPlotYTransform_Validated;
      parametricPlotYTransform.UpdateBinding +=
        parametricPlotYTransform_UpdateBinding;

      parametricPlotYMin.Validating +=
        parametricPlotYMin_Validating;
      parametricPlotYMin.Validated +=
        parametricPlotYMin_Validated;
      parametricPlotYMax.Validating +=
        parametricPlotYMax_Validating;
      parametricPlotYMax.Validated +=
        parametricPlotYMax_Validated;
    }

    private static ParametricPlotProperties mParametricPlotProperties;

    /// <summary>
    /// Created on the first read and reused afterwards, so every caller edits through the same
    /// control and shares its mParametricPlot and mInitialising state.
    /// </summary>
    public static ParametricPlotProperties Instance
    {
      get
      {
        if (mParametricPlotProperties == null)
        {
          mParametricPlotProperties =
            new ParametricPlotProperties();
        }
        return mParametricPlotProperties;
      }
    }

    /// <summary>
    /// Read from ViewManager on every access rather than cached, so commands go to whichever
    /// controller and selection are current when a handler runs.
    /// </summary>
    private PlotController Controller
    {
      get
      {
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
    /// Setting Plot only stores the reference. The boxes keep showing the previous plot's values
    /// until CreateBindings or UpdateBindings is called.
    /// </summary>
    public ParametricPlot Plot
    {
      get
      {
        return mParametricPlot;
      }
      set
      {
        mParametricPlot = value;
      }
    }

    /// <summary>
    /// Writes the title box text to every selected ParametricPlot. Selected elements whose Tag is
    /// another kind of object are skipped. With no parametric plot selected, an empty MacroCommand
    /// is still handed to the controller and executed.
    /// </summary>
    private void parametricPlotTitle_LostFocus(
      object sender, RoutedEventArgs e)
    {
      List<ICommand> lPropertyChanges = new List<ICommand>();
      foreach (FrameworkElement lElement
        in SelectionManager.SelectedItems)
      {
        if (lElement.Tag is ParametricPlot lParametricPlot)
        {
          lPropertyChanges.Add(
            UpdatePropertyCommandFactory.CreateCommand(
            lParametricPlot,
            "Title",
            this.parametricPlotTitle.Text));
        }
      }
      // Every handler here uses the same sequence: assign Command, then call ExecuteCommand. The
      // macro lets all per-plot updates run as one command.
      this.Controller.Command =
        new MacroCommand(lPropertyChanges);
      this.Controller.ExecuteCommand();
    }

    private void parametricPlotRelHeight_LostFocus(
      object sender, RoutedEventArgs e)
    {
      double lRelHeight;
      // Text that does not parse as a double, or parses to zero or less, is dropped with no
      // command and no message. For example, "0" or "abc" leaves every plot unchanged, while "1.5"
      // is applied to all selected plots. Parsing uses the current culture.
      if (Double.TryParse(this.parametricPlotRelHeight.Text,
        out lRelHeight) && lRelHeight > 0)
      {
        List<ICommand> lPropertyChanges = new List<ICommand>();
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
                lParametricPlot,
                "RelHeight", lRelHeight));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
      }
    }

    /// <summary>
    /// Runs only after Validating has not cancelled, so a value reaching here is already allowed by
    /// the X transform of every selected plot.
    /// </summary>
    private void parametricPlotXMin_Validated(object sender,
      EventArgs args)
    {
      double lXMin;
      // Unparseable text issues nothing here. A parseable value is written to every selected plot,
      // including plots whose X transform is not logarithmic.
      if (Double.TryParse(this.parametricPlotXMin.Text,
        out lXMin))
      {
        List<ICommand> lPropertyChanges = new List<ICommand>();
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
                lParametricPlot,
                "XMin", lXMin));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
      }
    }

    private void parametricPlotXMin_Validating(
      object sender, CancelEventArgs args)
    {
      // The check applies when the X transform box has index 2 selected, or when any selected plot
      // already stores ScaleMode.Log as its X transform. Only text that parses to a value at or
      // below zero cancels. For example, "-1" is refused, while "abc" passes here and is then
      // ignored by the Validated handler.
      if (this.parametricPlotXTransform.SelectedIndex == 2 ||
        SelectionManager.SelectedItems.Exists(lElement =>
          lElement.Tag is ParametricPlot lParametricPlot &&
          lParametricPlot.XTransform == ScaleMode.Log))
      {
        double lXMin;
        if (Double.TryParse(this.parametricPlotXMin.Text,
          out lXMin) && lXMin <= 0.0)
        {
          args.Cancel = true;
          args.Reason = "XMin cannot be equal or less than " +
            "0 for logarithmic plots";
        }
      }
    }

    /// <summary>
    /// The XMax counterpart of the XMin commit, with the same behaviour: a parse failure issues
    /// nothing, and a parsed value goes to every selected plot.
    /// </summary>
    private void parametricPlotXMax_Validated(object sender,
      EventArgs args)
    {
      double lXMax;
      if (Double.TryParse(this.parametricPlotXMax.Text,
        out lXMax))
      {
        List<ICommand> lPropertyChanges = new List<ICommand>();
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
                lParametricPlot,
                "XMax", lXMax));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
      }
    }

    /// <summary>
    /// Applies the XMin rule to the XMax text. With index 2 in the X transform box or a stored log
    /// X transform, "0" cancels with the reason below and "5" passes.
    /// </summary>
    private void parametricPlotXMax_Validating(
      object sender, CancelEventArgs args)
    {
      if (this.parametricPlotXTransform.SelectedIndex == 2 ||
        SelectionManager.SelectedItems.Exists(lElement =>
          lElement.Tag is ParametricPlot lParametricPlot &&
          lParametricPlot.XTransform == ScaleMode.Log))
      {
        double lXMax;
        if (Double.TryParse(this.parametricPlotXMax.Text,
          out lXMax) && lXMax <= 0.0)
        {
          args.Cancel = true;
          args.Reason = "XMax cannot be equal or less than " +
            "0 for logarithmic plots";
        }
      }
    }

    private void
      parametricPlotXTransform_Validated(
      object sender, EventArgs e)
    {
      // Skipped while bindings are being built or an undo or redo is running, so the box being
      // reset to the model's value does not record another change. Afterwards UpdateBindings
      // rebinds every box to mParametricPlot.
      if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
      {
        // Collect change commands to be executed
        // using command macro command.
        List<ICommand> lPropertyChanges =
          new List<ICommand>();

        // Iterate over all selected elements and add
        // single change commands.
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            // The new mode comes from the selected item's displayed text. Enum.Parse matches that
            // text against ScaleMode member names, case-sensitively, and throws when no name
            // matches.
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
              lParametricPlot,
              "XTransform",
              (ScaleMode)Enum.Parse(
                typeof(ScaleMode),
                ((ComboBoxItem)this.parametricPlotXTransform.
                SelectedItem).Content.ToString())));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
        UpdateBindings();
      }
    }

    /// <summary>
    /// A cancel here means the Validated handler, the only code that issues the XTransform command,
    /// does not run. The plots keep their stored transform.
    /// </summary>
    private void parametricPlotXTransform_Validating(object sender,
      CancelEventArgs args)
    {
      // This checks the limits already stored on the selected plots, not the text boxes. Switching
      // to Log is refused while either stored limit of any of them is at or below zero; for example
      // XMin 0 with XMax 10 is refused.
      if (this.parametricPlotXTransform.SelectedIndex == 2)
      {
        if (SelectionManager.SelectedItems.Exists(lElement =>
          lElement.Tag is ParametricPlot lParametricPlot &&
          (lParametricPlot.XMin <= 0.0 ||
          lParametricPlot.XMax <= 0.0)))
        {
          args.Cancel = true;
          args.Reason = "XMin or XMax cannot be equal or less " +
            "than 0 for logarithmic plots";
        }
      }
    }

    /// <summary>
    /// Raised by the transform box itself. Rebuilding makes every box show mParametricPlot's stored
    /// values again, not only the transform box.
    /// </summary>
    private void parametricPlotXTransform_UpdateBinding(
      object sender, EventArgs args)
    {
      UpdateBindings();
    }

    private void parametricPlotXAutoScaleEnabled_SelectionChanged(
      object sender, RoutedEventArgs e)
    {
      // Follows the same guard and command flow as the transform handlers, but has no Validating
      // step, so any selection is applied directly.
      if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
      {
        // Collect change commands to be executed
        // using command macro command.
        List<ICommand> lPropertyChanges =
          new List<ICommand>();

        // Iterate over all selected elements and add
        // single change commands.
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            // Boolean.Parse accepts the item text "True" or "False" in any letter case, with
            // surrounding white space allowed. Any other item content makes it throw.
            lPropertyChanges.Add(
            UpdatePropertyCommandFactory.CreateCommand(
            lParametricPlot,
            "XAutoScaleEnabled",
            Boolean.Parse(((ComboBoxItem)
            this.parametricPlotXAutoScaleEnabled.SelectedItem).
            Content.ToString())));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
        UpdateBindings();
      }
    }

    private void parametricPlotXAutoScaleMode_SelectionChanged(
      object sender, RoutedEventArgs e)
    {
      if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
      {
        // Collect change commands to be executed
        // using command macro command.
        List<ICommand> lPropertyChanges =
          new List<ICommand>();

        // Iterate over all selected elements and add
        // single change commands.
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            // The item text must match an AutoScalerMode member name exactly, as with ScaleMode in
            // the transform handlers.
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
                lParametricPlot,
                "XAutoScaleMode",
                (AutoScalerMode)Enum.Parse(
                  typeof(AutoScalerMode),
                  ((ComboBoxItem)this.parametricPlotXAutoScaleMode.
                  SelectedItem).Content.ToString())));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
        UpdateBindings();
      }
    }

    /// <summary>
    /// The Y counterpart of the XMin commit: an unparseable value issues nothing, and a parsed
    /// value goes to every selected plot.
    /// </summary>
    private void parametricPlotYMin_Validated(object sender,
      EventArgs args)
    {
      double lYMin;
      if (Double.TryParse(this.parametricPlotYMin.Text,
        out lYMin))
      {
        List<ICommand> lPropertyChanges = new List<ICommand>();
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
                lParametricPlot,
                "YMin", lYMin));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
      }
    }

    /// <summary>
    /// The rule follows the Y transform box and the stored YTransform values only. A log X
    /// transform does not restrict YMin.
    /// </summary>
    private void parametricPlotYMin_Validating(
      object sender, CancelEventArgs args)
    {
      if (this.parametricPlotYTransform.SelectedIndex == 2 ||
        SelectionManager.SelectedItems.Exists(lElement =>
          lElement.Tag is ParametricPlot lParametricPlot &&
          lParametricPlot.YTransform == ScaleMode.Log))
      {
        double lYMin;
        if (Double.TryParse(this.parametricPlotYMin.Text,
          out lYMin) && lYMin <= 0.0)
        {
          args.Cancel = true;
          args.Reason = "YMin cannot be equal or less than " +
            "0 for logarithmic plots";
        }
      }
    }

    /// <summary>
    /// The YMax commit. Like the other limit commits, it does not check the mInitialising or
    /// undo/redo guard.
    /// </summary>
    private void parametricPlotYMax_Validated(object sender,
      EventArgs args)
    {
      double lYMax;
      if (Double.TryParse(this.parametricPlotYMax.Text,
        out lYMax))
      {
        List<ICommand> lPropertyChanges = new List<ICommand>();
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
                lParametricPlot,
                "YMax", lYMax));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
      }
    }

    /// <summary>
    /// For example, with a stored YTransform of Log on any selected plot, "-0.5" cancels, while
    /// "0.5" or unparseable text passes.
    /// </summary>
    private void parametricPlotYMax_Validating(
      object sender, CancelEventArgs args)
    {
      if (this.parametricPlotYTransform.SelectedIndex == 2 ||
        SelectionManager.SelectedItems.Exists(lElement =>
          lElement.Tag is ParametricPlot lParametricPlot &&
          lParametricPlot.YTransform == ScaleMode.Log))
      {
        double lYMax;
        if (Double.TryParse(this.parametricPlotYMax.Text,
          out lYMax) && lYMax <= 0.0)
        {
          args.Cancel = true;
          args.Reason = "YMax cannot be equal or less than " +
            "0 for logarithmic plots";
        }
      }
    }

    /// <summary>
    /// Changes only YTransform on the selected plots. The X settings are left as they are, and the
    /// bindings are rebuilt afterwards.
    /// </summary>
    private void
      parametricPlotYTransform_Validated(
      object sender, EventArgs e)
    {
      if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
      {
        // Collect change commands to be executed
        // using command macro command.
        List<ICommand> lPropertyChanges =
          new List<ICommand>();

        // Iterate over all selected elements and add
        // single change commands.
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
              lParametricPlot,
              "YTransform",
              (ScaleMode)Enum.Parse(
                typeof(ScaleMode),
                ((ComboBoxItem)this.parametricPlotYTransform.
                SelectedItem).Content.ToString())));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
        UpdateBindings();
      }
    }

    /// <summary>
    /// Checks stored limits with a worked case: a selection with YMin 1 and YMax 100 may switch,
    /// but a single plot with YMin -5 blocks the switch for the whole selection.
    /// </summary>
    private void parametricPlotYTransform_Validating(object sender,
      CancelEventArgs args)
    {
      // This refuses Log on Y while a selected plot's stored YMin or YMax is at or below zero.
      if (this.parametricPlotYTransform.SelectedIndex == 2)
      {
        if (SelectionManager.SelectedItems.Exists(lElement =>
          lElement.Tag is ParametricPlot lParametricPlot &&
          (lParametricPlot.YMin <= 0.0 ||
          lParametricPlot.YMax <= 0.0)))
        {
          args.Cancel = true;
          args.Reason = "YMin or YMax cannot be equal or less " +
            "than 0 for logarithmic plots";
        }
      }
    }

    /// <summary>
    /// Same rebuild as for the X transform box.
    /// </summary>
    private void parametricPlotYTransform_UpdateBinding(
      object sender, EventArgs args)
    {
      UpdateBindings();
    }

    /// <summary>
    /// The Y counterpart of the X auto-scale switch, with the same Boolean.Parse requirement on the
    /// item text.
    /// </summary>
    private void parametricPlotYAutoScaleEnabled_SelectionChanged(
      object sender, RoutedEventArgs e)
    {
      if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
      {
        // Collect change commands to be executed
        // using command macro command.
        List<ICommand> lPropertyChanges =
          new List<ICommand>();

        // Iterate over all selected elements and add
        // single change commands.
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            lPropertyChanges.Add(
            UpdatePropertyCommandFactory.CreateCommand(
            lParametricPlot,
            "YAutoScaleEnabled",
            Boolean.Parse(((ComboBoxItem)
            this.parametricPlotYAutoScaleEnabled.SelectedItem).
            Content.ToString())));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
        UpdateBindings();
      }
    }

    /// <summary>
    /// Sets YAutoScaleMode from the item text and then rebinds. It is skipped during binding
    /// creation and during undo or redo.
    /// </summary>
    private void parametricPlotYAutoScaleMode_SelectionChanged(
      object sender, RoutedEventArgs e)
    {
      if (!mInitialising && !ControllerBase.UndoOrRedoInProgress)
      {
        // Collect change commands to be executed
        // using command macro command.
        List<ICommand> lPropertyChanges =
          new List<ICommand>();

        // Iterate over all selected elements and add
        // single change commands.
        foreach (FrameworkElement lElement
          in SelectionManager.SelectedItems)
        {
          if (lElement.Tag is ParametricPlot lParametricPlot)
          {
            lPropertyChanges.Add(
              UpdatePropertyCommandFactory.CreateCommand(
                lParametricPlot,
                "YAutoScaleMode",
                (AutoScalerMode)Enum.Parse(
                  typeof(AutoScalerMode),
                  ((ComboBoxItem)this.parametricPlotYAutoScaleMode.
                  SelectedItem).Content.ToString())));
          }
        }
        this.Controller.Command =
          new MacroCommand(lPropertyChanges);
        this.Controller.ExecuteCommand();
        UpdateBindings();
      }
    }

    /// <summary>
    /// Binds each box to mParametricPlot only. The panel therefore shows that one plot's values
    /// even when several are selected, while the edit handlers write to all of them.
    /// </summary>
    public void CreateBindings()
    {
      // Set before the first binding, so that SelectionChanged events raised as the combo boxes
      // take the model's values are ignored.
      mInitialising = true;

      DataBindingUtils.CreateBinding(
        mParametricPlot,
        PlotBase.TitleProperty,
        this.parametricPlotTitle,
        TextBox.TextProperty);

      // Relative height gets the greater-than-zero rule, matching the > 0 check in its LostFocus
      // handler. The limits get the plain double rule, because their sign is checked against the
      // transform in the Validating handlers.
      DataBindingUtils.CreateBinding(
        mParametricPlot, PlotBase.RelHeightProperty,
        this.parametricPlotRelHeight,
        TextBox.TextProperty,
        ValidationRuleFactory.GetDoubleGreaterZeroValidationRule());

      DataBindingUtils.CreateBinding(
        mParametricPlot, ParametricPlot.XMinProperty,
        this.parametricPlotXMin,
        TextBox.TextProperty,
        ValidationRuleFactory.GetDoubleValidationRule());

      DataBindingUtils.CreateBinding(
        mParametricPlot, ParametricPlot.XMaxProperty,
        this.parametricPlotXMax,
        TextBox.TextProperty,
        ValidationRuleFactory.GetDoubleValidationRule());

      // A stored value selects a combo item by position through the converter, while the handlers
      // read the chosen value back from the item's text. Both directions agree only if the item
      // order and the item text match the converter.
      DataBindingUtils.CreateBinding(
        mParametricPlot, ParametricPlot.XTransformProperty,
        this.parametricPlotXTransform,
        ComboBox.SelectedIndexProperty,
        ConverterFactory.GetScaleModeToSelectedIndexConverter(),
        true);

      DataBindingUtils.CreateBinding(
        mParametricPlot,
        ParametricPlot.XAutoScaleEnabledProperty,
        this.parametricPlotXAutoScaleEnabled,
        ComboBox.SelectedIndexProperty,
        ConverterFactory.GetBoolToSelectedIndexConverter(),
        true);

      DataBindingUtils.CreateBinding(
        mParametricPlot,
        ParametricPlot.XAutoScaleModeProperty,
        this.parametricPlotXAutoScaleMode,
        ComboBox.SelectedIndexProperty,
        ConverterFactory.GetAutoScalerModeToSelectedIndexConverter(),
        true);

      DataBindingUtils.CreateBinding(
        mParametricPlot, ParametricPlot.YMinProperty,
        this.parametricPlotYMin,
        TextBox.TextProperty,
        ValidationRuleFactory.GetDoubleValidationRule());

      DataBindingUtils.CreateBinding(
        mParametricPlot, ParametricPlot.YMaxProperty,
        this.parametricPlotYMax,
        TextBox.TextProperty,
        ValidationRuleFactory.GetDoubleValidationRule());

      DataBindingUtils.CreateBinding(
        mParametricPlot, ParametricPlot.YTransformProperty,
        this.parametricPlotYTransform,
        ComboBox.SelectedIndexProperty,
        ConverterFactory.GetScaleModeToSelectedIndexConverter(),
        true);

      DataBindingUtils.CreateBinding(
        mParametricPlot,
        ParametricPlot.YAutoScaleEnabledProperty,
        this.parametricPlotYAutoScaleEnabled,
        ComboBox.SelectedIndexProperty,
        ConverterFactory.GetBoolToSelectedIndexConverter(),
        true);

      DataBindingUtils.CreateBinding(
        mParametricPlot,
        ParametricPlot.YAutoScaleModeProperty,
        this.parametricPlotYAutoScaleMode,
        ComboBox.SelectedIndexProperty,
        ConverterFactory.GetAutoScalerModeToSelectedIndexConverter(),
        true);
      // Cleared only after the last binding, so all twelve bindings are created under the guard.
      mInitialising = false;
    }

    /// <summary>
    /// Rebuilds rather than refreshes: it runs CreateBindings again, which raises mInitialising and
    /// binds every box anew to mParametricPlot. It is called after each combo-box command so that
    /// the boxes show the updated model values.
    /// </summary>
    public void UpdateBindings()
    {
      CreateBindings();
    }
  }
}
