/*
 * A WPF property panel that shows one ParametricPlotLine, held in PlotLine, and turns each edit
 * into property-update commands for the selected plot lines. Each edit handler collects one
 * command for every selected element whose Tag is a ParametricPlotLine, wraps them in a
 * MacroCommand, and has the shared PlotController execute it. Most handlers then rebuild the
 * bindings so the controls show the model's new values. One instance is reached through Instance,
 * and callers set PlotLine before calling CreateBindings. Dropping a list of mnemonic strings on
 * the X or Y field fills that field and reuses its lost-focus handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Models;
using SatmonPageEditor.Models.Plot;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views;
using SatmonPageEditor.Views.Plot;
using UserControl = System.Windows.Controls.UserControl;

namespace SatmonPageEditor.UserControls;

public partial class ParametricPlotLineProperties : UserControl
{
    #region Fields

    /// <summary>
    /// The line that every binding reads; it must be set before CreateBindings runs.
    /// </summary>
    private ParametricPlotLine mParametricPlotLine;
    /// <summary>
    /// True only while CreateBindings runs, so the SelectionChanged handlers ignore combo-box index
    /// changes caused by binding rather than by the user.
    /// </summary>
    private bool mInitialising;
    /// <summary>
    /// Backing field for Instance, created on first access.
    /// </summary>
    private static ParametricPlotLineProperties mParametricPlotLineProperties;

    #endregion

    #region Constructor

    /// <summary>
    /// Private, so instances can only come from Instance.
    /// </summary>
    private ParametricPlotLineProperties()
    {
        InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Used by the mnemonic handlers to reach the Database for name lookups.
    /// </summary>
    public MainWindow MainWindow => (MainWindow) Application.Current.MainWindow;

    /// <summary>
    /// Created on first read and reused after that, so every caller shares the same controls and
    /// the same PlotLine.
    /// </summary>
    public static ParametricPlotLineProperties Instance
    {
        get
        {
            if (mParametricPlotLineProperties == null)
            {
                mParametricPlotLineProperties = new ParametricPlotLineProperties();
            }

            return mParametricPlotLineProperties;
        }
    }

    /// <summary>
    /// Read from ViewManager.Instance on each use, so it follows whatever controller the view
    /// manager holds at that moment.
    /// </summary>
    private PlotController Controller => ViewManager.Instance.Controller;

    private SelectionManager SelectionManager => ViewManager.Instance.SelectionManager;

    /// <summary>
    /// Setting this does not rebind the controls; call CreateBindings or UpdateBindings afterwards.
    /// </summary>
    public ParametricPlotLine PlotLine
    {
        get => mParametricPlotLine;
        set => mParametricPlotLine = value;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Looks up the typed text through Database.GetMnemonic and sets XMnemonic on every selected
    /// ParametricPlotLine. Other element types are skipped. For example, three selected elements of
    /// which two are parametric lines give a macro of two commands. With no matching selection, an
    /// empty MacroCommand is still executed.
    /// </summary>
    private void parametricPlotLineXMnemonic_LostFocus(object sender, RoutedEventArgs e)
    {
        var commandList = new List<ICommand>();

        foreach (FrameworkElement element in SelectionManager.SelectedItems)
        {
            if (!(element.Tag is ParametricPlotLine plotLine)) continue;
            // The lookup runs inside the loop, once per matching element, always with the same
            // text.
            commandList.Add(UpdatePropertyCommandFactory.CreateCommand<string>(plotLine, "XMnemonic",
                MainWindow.Database.GetMnemonic(parametricPlotLineXMnemonic.Text)));
        }

        Controller.Command = new MacroCommand(commandList);
        Controller.ExecuteCommand();
        // Rebuilding the bindings refreshes the text box from the model through its converter
        // after the update.
        UpdateBindings();
    }

    /// <summary>
    /// Same flow as the X mnemonic handler, targeting YMnemonic and its text box.
    /// </summary>
    private void parametricPlotLineYMnemonic_LostFocus(object sender, RoutedEventArgs e)
    {
        var commandList = new List<ICommand>();

        foreach (FrameworkElement element in SelectionManager.SelectedItems)
        {
            if (!(element.Tag is ParametricPlotLine plotLine)) continue;
            commandList.Add(UpdatePropertyCommandFactory.CreateCommand<string>(plotLine, "YMnemonic",
                MainWindow.Database.GetMnemonic(parametricPlotLineYMnemonic.Text)));
        }

        Controller.Command = new MacroCommand(commandList);
        Controller.ExecuteCommand();
        UpdateBindings();
    }

    /// <summary>
    /// Legend text is stored as typed, with no database lookup.
    /// </summary>
    private void parametricPlotLineXLegendText_LostFocus(object sender, RoutedEventArgs e)
    {
        var commandList = new List<ICommand>();

        foreach (FrameworkElement element in SelectionManager.SelectedItems)
        {
            if (!(element.Tag is ParametricPlotLine plotLine)) continue;
            commandList.Add(UpdatePropertyCommandFactory.CreateCommand<string>(plotLine, "XLegendText",
                parametricPlotLineXLegendText.Text));
        }

        Controller.Command = new MacroCommand(commandList);
        Controller.ExecuteCommand();
        UpdateBindings();
    }

    private void parametricPlotLineYLegendText_LostFocus(object sender, RoutedEventArgs e)
    {
        var commandList = new List<ICommand>();

        foreach (FrameworkElement element in SelectionManager.SelectedItems)
        {
            if (!(element.Tag is ParametricPlotLine plotLine)) continue;
            commandList.Add(UpdatePropertyCommandFactory.CreateCommand<string>(plotLine, "YLegendText",
                parametricPlotLineYLegendText.Text));
        }

        Controller.Command = new MacroCommand(commandList);
        Controller.ExecuteCommand();
        UpdateBindings();
    }

    /// <summary>
    /// The dialog is seeded with the shared CustomColors. Custom colours are written back only on
    /// OK, and cancelling leaves the selection untouched. Unlike most handlers, it does not rebuild
    /// the bindings afterwards.
    /// </summary>
    private void parametricPlotLineColor_Click(object sender, RoutedEventArgs e)
    {
        using var colorDialog = new System.Windows.Forms.ColorDialog();
        var colors = CustomColors.Instance;

        colorDialog.CustomColors = colors.Colors;

        if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            colors.Colors = colorDialog.CustomColors;

            var color = colorDialog.Color;
            var commandList = new List<ICommand>();

            foreach (FrameworkElement element in SelectionManager.SelectedItems)
            {
                if (!(element.Tag is ParametricPlotLine plotLine)) continue;
                // The colour is stored as a string produced by ColorUtils.ColorToString.
                commandList.Add(UpdatePropertyCommandFactory.CreateCommand<string>(plotLine, "LineColor", ColorUtils.ColorToString(color)));
            }

            Controller.Command = new MacroCommand(commandList);
            Controller.ExecuteCommand();
        }
    }

    /// <summary>
    /// Returns early during initialisation or undo/redo, because those change SelectedIndex through
    /// binding and would otherwise issue new commands.
    /// </summary>
    private void parametricPlotLinePointSymbol_SelectionChanged(object sender, RoutedEventArgs e)
    {
        if (mInitialising || ControllerBase.UndoOrRedoInProgress) return;

        var commandList = new List<ICommand>();

        foreach (FrameworkElement element in SelectionManager.SelectedItems)
        {
            if (!(element.Tag is ParametricPlotLine plotLine)) continue;
            // The selected item's Content text must match a PointSymbols member name, or
            // Enum.Parse throws.
            commandList.Add(UpdatePropertyCommandFactory.CreateCommand<PointSymbols>(plotLine, "PointSymbol",
                (PointSymbols) Enum.Parse(typeof(PointSymbols),
                    ((System.Windows.Controls.ComboBoxItem) parametricPlotLinePointSymbol.SelectedItem).Content.ToString())));
        }

        Controller.Command = new MacroCommand(commandList);
        Controller.ExecuteCommand();
        UpdateBindings();
    }

    /// <summary>
    /// Guarded for the same reason as the point-symbol handler. bool.Parse accepts "True" or
    /// "False" in any case and throws on any other text.
    /// </summary>
    private void parametricPlotLineShowPointsOnly_SelectionChanged(object sender, RoutedEventArgs e)
    {
        if (mInitialising || ControllerBase.UndoOrRedoInProgress) return;

        var commandList = new List<ICommand>();

        foreach (FrameworkElement element in SelectionManager.SelectedItems)
        {
            if (!(element.Tag is ParametricPlotLine plotLine)) continue;
            commandList.Add(UpdatePropertyCommandFactory.CreateCommand<bool>(plotLine, "ShowPointsOnly",
                bool.Parse(((System.Windows.Controls.ComboBoxItem) parametricPlotLineShowPointsOnly.SelectedItem).Content.ToString())));
        }

        Controller.Command = new MacroCommand(commandList);
        Controller.ExecuteCommand();
        UpdateBindings();
    }

    /// <summary>
    /// Stores the hotlink text as typed and does not rebuild the bindings afterwards.
    /// </summary>
    private void parametricPlotLineHotlink_LostFocus(object sender, RoutedEventArgs e)
    {
        var commandList = new List<ICommand>();

        foreach (FrameworkElement element in SelectionManager.SelectedItems)
        {
            if (!(element.Tag is ParametricPlotLine plotLine)) continue;
            commandList.Add(UpdatePropertyCommandFactory.CreateCommand<string>(plotLine, "Hotlink",
                parametricPlotLineHotlink.Text));
        }

        Controller.Command = new MacroCommand(commandList);
        Controller.ExecuteCommand();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Binds each control to mParametricPlotLine through the converter each property needs. The
    /// flag around the calls keeps the combo-box handlers from turning the resulting index changes
    /// into commands.
    /// </summary>
    public void CreateBindings()
    {
        mInitialising = true;

        DataBindingUtils.CreateBinding(mParametricPlotLine, ParametricPlotLine.XMnemonicProperty,
            parametricPlotLineXMnemonic, System.Windows.Controls.TextBox.TextProperty,
            ConverterFactory.GetParamNameToStringConverter(), true);

        DataBindingUtils.CreateBinding(mParametricPlotLine, ParametricPlotLine.YMnemonicProperty,
            parametricPlotLineYMnemonic, System.Windows.Controls.TextBox.TextProperty,
            ConverterFactory.GetParamNameToStringConverter(), true);

        // The legend text fields use the same param-name converter as the mnemonic fields.
        DataBindingUtils.CreateBinding(mParametricPlotLine, ParametricPlotLine.XLegendTextProperty,
            parametricPlotLineXLegendText, System.Windows.Controls.TextBox.TextProperty,
            ConverterFactory.GetParamNameToStringConverter(), true);

        DataBindingUtils.CreateBinding(mParametricPlotLine, ParametricPlotLine.YLegendTextProperty,
            parametricPlotLineYLegendText, System.Windows.Controls.TextBox.TextProperty,
            ConverterFactory.GetParamNameToStringConverter(), true);

        DataBindingUtils.CreateBinding(mParametricPlotLine, PlotLineBase.LineColorProperty,
            parametricPlotLineColor, System.Windows.Controls.ContentControl.ContentProperty,
            ConverterFactory.GetColorStringToColorButtonConverter());

        DataBindingUtils.CreateBinding(mParametricPlotLine, PlotLineBase.PointSymbolProperty,
            parametricPlotLinePointSymbol, System.Windows.Controls.Primitives.Selector.SelectedIndexProperty,
            ConverterFactory.GetPointSymbolsToSelectedIndexConverter(), true);

        DataBindingUtils.CreateBinding(mParametricPlotLine, PlotLineBase.ShowPointsOnlyProperty,
            parametricPlotLineShowPointsOnly, System.Windows.Controls.Primitives.Selector.SelectedIndexProperty,
            ConverterFactory.GetBoolToSelectedIndexConverter(), true);

        DataBindingUtils.CreateBinding(mParametricPlotLine, PlotLineBase.HotlinkProperty,
            parametricPlotLineHotlink, System.Windows.Controls.TextBox.TextProperty);

        mInitialising = false;
    }

    /// <summary>
    /// Rebuilds every binding by calling CreateBindings again.
    /// </summary>
    public void UpdateBindings()
    {
        CreateBindings();
    }
    #endregion // Methods

    #region Drag-Drop Methods

    /// <summary>
    /// Marking the event handled stops it routing further, so the text box accepts drags for the
    /// custom Drop handler.
    /// </summary>
    private void parametricPlotLineXMnemonic_DragEnter(object sender, DragEventArgs args)
    {
        args.Handled = true;
    }

    private void parametricPlotLineXMnemonic_DragOver(object sender, DragEventArgs args)
    {
        args.Handled = true;
    }

    /// <summary>
    /// Accepts only List&lt;string&gt; data. The first entry becomes the X mnemonic and the rest
    /// are ignored, while empty or other data does nothing. The lost-focus handler is called
    /// directly with null arguments, which it does not read.
    /// </summary>
    private void parametricPlotLineXMnemonic_Drop(object sender, DragEventArgs args)
    {
        args.Handled = true;

        var mnemList = args.Data.GetData(typeof(List<string>)) as List<string>;

        if (mnemList != null && mnemList.Count > 0)
        {
            parametricPlotLineXMnemonic.Text = mnemList[0];
            parametricPlotLineXMnemonic_LostFocus(this, null);
        }
    }

    private void parametricPlotLineYMnemonic_DragEnter(object sender, DragEventArgs args)
    {
        args.Handled = true;
    }

    private void parametricPlotLineYMnemonic_DragOver(object sender, DragEventArgs args)
    {
        args.Handled = true;
    }

    /// <summary>
    /// Same as the X drop handler, applying the first dropped string to the Y mnemonic.
    /// </summary>
    private void parametricPlotLineYMnemonic_Drop(object sender, DragEventArgs args)
    {
        args.Handled = true;

        var mnemList = args.Data.GetData(typeof(List<string>)) as List<string>;

        if (mnemList != null && mnemList.Count > 0)
        {
            parametricPlotLineYMnemonic.Text = mnemList[0];
            parametricPlotLineYMnemonic_LostFocus(this, null);
        }
    }

    #endregion // Drag-Drop Methods
}
