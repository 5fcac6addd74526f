/*
 * Provides a property panel for the color and thickness of graphical lines, and can apply changes
 * to the current selection. The static constructor registers Color and Thickness as inheriting
 * dependency properties, and the instance constructor binds Color to the color button's content
 * through a converter. Instance lazily creates one shared panel. Choosing a color, or leaving the
 * thickness box after typing a number, stores the value on the panel. When ApplyToSelection is
 * set, it also builds one property-update command per selected element whose Tag is a Line, wraps
 * them in a MacroCommand and runs it through the controller reached via ViewManager.Instance. The
 * snap check box writes straight to the tool-wide GraphicalLineTool.SnapToGrid.
 */
#region Using directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ColorDialog = System.Windows.Forms.ColorDialog;

using SatmonPageEditor.Commands;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Tools.Alphanumeric;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views.Alphanumeric;

#endregion

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Interaction logic for GraphicalLineProperties.xaml
    /// </summary>
    public partial class GraphicalLineProperties : UserControl
    {

        #region Constants and Fields

        // Using a DependencyProperty as the backing store for Color.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ColorProperty;

        // Using a DependencyProperty as the backing store for Thickness.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ThicknessProperty;

        /// <summary>
        /// Singleton-instance of <see cref="GraphicalLineProperties"/>.
        /// </summary>
        private static GraphicalLineProperties mGraphicalLineProperties;

        /// <summary>
        /// Edited line.
        /// </summary>
        private Line mLine;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes static members of the <see cref="GraphicalLineProperties"/> class. 
        /// Registers <see cref="DependencyProperty"/>.
        /// </summary>
        static GraphicalLineProperties()
        {
          // The default "lime" makes Color a string property, because the helper takes the
          // registered type from the default value's runtime type.
          RegisterDependencyProperty(ref ColorProperty, "Color", 
            typeof(GraphicalLineProperties), "lime");
          // The double literal 1d registers Thickness as double; an int literal would register
          // Int32, and the (double) cast in the Thickness getter would then fail.
          RegisterDependencyProperty(ref ThicknessProperty, "Thickness", 
            typeof(GraphicalLineProperties), 1d);
        }
    
        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicalLineProperties"/> class. 
        /// </summary>
        public GraphicalLineProperties()
        {
          // InitializeComponent has to run first so that colorButton exists before the binding
          // below uses it.
          this.InitializeComponent();

          // Color
          DataBindingUtils.CreateBinding(
            this,
            ColorProperty,
            this.colorButton,
            Button.ContentProperty,
            ConverterFactory.GetColorStringToColorButtonConverter());
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets Instance.
        /// </summary>
        public static GraphicalLineProperties Instance
        {
            get
            {
                // There is no lock here; the first read creates the panel and every later read
                // returns that same object.
                if (mGraphicalLineProperties == null)
                {
                    mGraphicalLineProperties = new GraphicalLineProperties();
                }

                return mGraphicalLineProperties;
            }
        }

        /// <summary>
        /// Gets or sets Color.
        /// </summary>
        public string Color
        {
            get
            {
                return (string)this.GetValue(GraphicalLineProperties.ColorProperty);
            }

            set
            {
                this.SetValue(GraphicalLineProperties.ColorProperty, value);
            }
        }

        /// <summary>
        /// Starts true, so by default panel edits are also pushed to the selected items.
        /// </summary>
        private bool mApplyToSelection = true;
        /// <summary>
        /// Gets or sets a value indicating whether ApplyToSelection.
        /// </summary>
        public bool ApplyToSelection
        {
            get
            {
                return this.mApplyToSelection;
            }

            set
            {
                this.mApplyToSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets Thickness.
        /// </summary>
        public double Thickness
        {
            get
            {
                return (double)this.GetValue(GraphicalLineProperties.ThicknessProperty);
            }

            set
            {
                this.SetValue(GraphicalLineProperties.ThicknessProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets Line.
        /// </summary>
        public Line Line
        {
            get
            {
                return this.mLine;
            }

            set
            {
                this.mLine = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers dependency property.
        /// </summary>
        /// <typeparam name="T">Type of DependencyProperty.</typeparam>
        /// <param name="property">
        /// Target <see cref="DependencyProperty"/>.
        /// </param>
        /// <param name="propertyName">
        /// Name of DependencyProperty.
        /// </param>
        /// <param name="ownerType">
        /// Type of owner.
        /// </param>
        /// <param name="defaultValue">
        /// Default value of DependencyProperty.
        /// </param>
        protected static void RegisterDependencyProperty<T>(
          ref DependencyProperty property, string propertyName, Type ownerType, T defaultValue)
        {
          FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata();
          metadata.DefaultValue = defaultValue;
          // Inherits lets child elements in the element tree that don't set the property pick up
          // this value.
          metadata.Inherits = true;
          // With PropertyChanged, two-way bindings whose target is this property write each change
          // to the source at once rather than on focus loss.
          metadata.DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

          // The type comes from defaultValue.GetType(), so a null default would throw
          // NullReferenceException before registration.
          property = DependencyProperty.Register(
            propertyName,
            defaultValue.GetType(),
            ownerType,
            metadata);
        }

        /// <summary>
        /// Call this method after update <see cref="Line"/>.
        /// </summary>
        public void CreateBindings()
        {
            // Color
            DataBindingUtils.CreateBinding(
              this.mLine,
              Line.ColorProperty,
              this.colorButton,
              Button.ContentProperty,
              ConverterFactory.GetColorStringToColorButtonConverter());
        }

        /// <summary>
        /// Controller and SelectionManager are looked up on ViewManager.Instance at every access,
        /// so they always reflect what that singleton holds at that moment.
        /// </summary>
        ANDController Controller
        {
            get { return ViewManager.Instance.Controller; }
        }

        SelectionManager SelectionManager
        {
            get { return ViewManager.Instance.SelectionManager; }
        }

        #endregion

        #region Event Handling Methods

                /// <summary>
                /// Allow the user to choose the line color.
                /// </summary>
                private void colorButton_Click(object sender, System.Windows.RoutedEventArgs e)
                {
                    ColorDialog dialog = new ColorDialog();
                    CustomColors customColors = CustomColors.Instance;
                    // The dialog is seeded with the shared custom colors and, on OK, they are
                    // written back, so custom colors carry over between dialogs.
                    dialog.CustomColors = customColors.Colors;
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        customColors.Colors = dialog.CustomColors;
                        // The panel's Color changes even when nothing is selected, and through the
                        // constructor binding the button content follows.
                        this.Color = ColorUtils.ColorToString(dialog.Color);

                        if (this.mApplyToSelection)
                        {
                            var color = dialog.Color;
                            var cmds = new System.Collections.Generic.List<ICommand>();
                            // Elements whose Tag isn't a Line are skipped; with no matching
                            // element the MacroCommand gets an empty list and is still executed.
                            foreach (FrameworkElement element in SelectionManager.SelectedItems)
                            {
                                var line = element.Tag as Line;
                                if (line != null)
                                {
                                  cmds.Add(UpdatePropertyCommandFactory.CreateCommand(
                                  line, "Color", ColorUtils.ColorToString(color)));
                                }
                            }

                            // Command must be assigned before ExecuteCommand, which runs whatever
                            // command the controller currently holds.
                            Controller.Command = new MacroCommand(cmds);
                            Controller.ExecuteCommand();
                        }
                    }
        }

                /// <summary>
                /// Update line's thickness.
                /// </summary>
                private void thicknessTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
                {
                    double thickness;

                    // double.TryParse uses the current culture, so "1.5" and "1,5" may parse
                    // differently; on failure neither the panel nor the selection changes.
                    if (double.TryParse(this.thicknessTextBox.Text, out thickness))
                    {
                        this.Thickness = thickness;

                        if (this.mApplyToSelection)
                        {
                            var cmds = new System.Collections.Generic.List<ICommand>();
                            foreach (FrameworkElement element in SelectionManager.SelectedItems)
                            {
                                var line = element.Tag as Line;
                                if (line != null)
                                {
                                    // Passes the Thickness property just set above, so every
                                    // selected line gets the parsed value.
                                    cmds.Add(UpdatePropertyCommandFactory.CreateCommand(
                                    line, "Thickness", Thickness));
                                }
                            }

                            Controller.Command = new MacroCommand(cmds);
                            Controller.ExecuteCommand();
                        }
                    }
                }

                private void thicknessTextBox_TextChanged(object sender, TextChangedEventArgs e)
                {

                }

                private void snapCheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
                {
                    CheckBox checkbox = (CheckBox)sender;
                    // An indeterminate (null) IsChecked counts as false; the value is static, so
                    // it affects the graphical line tool everywhere.
                    GraphicalLineTool.SnapToGrid = checkbox.IsChecked.HasValue
                            && checkbox.IsChecked.Value;
                }

        #endregion
    }
}
