#region Using directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ColorDialog = System.Windows.Forms.ColorDialog;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Utils;

#endregion

namespace SatmonPageEditor.UserControls
{
    /// <summary>
    /// Properties for Lines
    /// </summary>
    public partial class LineProperties : UserControl
    {
        #region Constants and Fields

        // Using a DependencyProperty as the backing store for ForeColor.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ForeColorProperty;

        // Using a DependencyProperty as the backing store for BackColor.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BackColorProperty;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes static members of the <see cref="LineProperties"/> class. 
        /// Registers <see cref="DependencyProperty"/>.
        /// </summary>
        static LineProperties()
        {
          // The defaults are lime on black. The type comes from the string defaults, which must
          // match the string casts in the getters.
          RegisterDependencyProperty(
            ref ForeColorProperty, "ForeColor", typeof(LineProperties), "lime");
          
          RegisterDependencyProperty(
            ref BackColorProperty, "BackColor", typeof(LineProperties), "black");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineProperties"/> class. 
        /// </summary>
        public LineProperties()
        {
          // Each colour button shows its colour through a binding from the dependency property, so
          // setting ForeColor or BackColor updates the button.
          InitializeComponent();

          // Fore color
          DataBindingUtils.CreateBinding(
            this,
            ForeColorProperty,
            this.foreColorButton,
            Button.ContentProperty,
            ConverterFactory.GetColorStringToColorButtonConverter());

          // Back color
          DataBindingUtils.CreateBinding(
            this,
            BackColorProperty,
            this.backColorButton,
            Button.ContentProperty,
            ConverterFactory.GetColorStringToColorButtonConverter());
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets ForeColor.
        /// </summary>
        public string ForeColor
        {
            get
            {
                return (string)this.GetValue(LineProperties.ForeColorProperty);
            }

            set
            {
                this.SetValue(LineProperties.ForeColorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets BackColor.
        /// </summary>
        public string BackColor
        {
            get
            {
                return (string)this.GetValue(LineProperties.BackColorProperty);
            }

            set
            {
                this.SetValue(LineProperties.BackColorProperty, value);
            }
        }

    
        /// <summary>
        /// Gets Character.
        /// </summary>
        public string Character
        {
            get
            {
                string character = characterTextBox.Text;

                // An empty box falls back to "-" as the line character, so callers never receive
                // an empty string.
                if (string.IsNullOrEmpty(character))
                {
                    return "-";
                }

                return character;
            }
        }
    
        #endregion

        #region Methods

        /// <summary>
        /// Allow the user to choose the fore color.
        /// </summary>
        private void linePropertiesForeColor_Click(object sender, RoutedEventArgs e)
        {
            // Unlike GraphicalLineProperties, picking a colour here only updates this panel's
            // property and issues no commands to the selection.
            ColorDialog dialog = new ColorDialog();
            CustomColors customColors = CustomColors.Instance;
            dialog.CustomColors = customColors.Colors;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                customColors.Colors = dialog.CustomColors;
                this.ForeColor = ColorUtils.ColorToString(dialog.Color);
            }
        }

        /// <summary>
        /// Allow the user to choose the back color.
        /// </summary>
        private void linePropertiesBackColor_Click(object sender, RoutedEventArgs e)
        {
            ColorDialog dialog = new ColorDialog();
            CustomColors customColors = CustomColors.Instance;
            dialog.CustomColors = customColors.Colors;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                customColors.Colors = dialog.CustomColors;
                this.BackColor = ColorUtils.ColorToString(dialog.Color);
            }
        }

        /// <summary>
        /// Registers the dependency property.
        /// </summary>
        /// <typeparam name="T">type of dependency property.</typeparam>
        /// <param name="property">dependency property</param>
        /// <param name="propertyName">property name.</param>
        /// <param name="ownerType">type of owner.</param>
        /// <param name="defaultValue">default value.</param>
        protected static void RegisterDependencyProperty<T>(
          ref DependencyProperty property, string propertyName, Type ownerType, T defaultValue)
        {
          FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata();
          metadata.DefaultValue = defaultValue;
          metadata.Inherits = true;
          metadata.DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

          property = DependencyProperty.Register(
            propertyName,
            defaultValue.GetType(),
            ownerType,
            metadata);
        }

        /// <summary>
        /// Registers the dependency property with a callback to validate the value.
        /// </summary>
        /// <typeparam name="T">type of dependency property.</typeparam>
        /// <param name="property">dependency property.</param>
        /// <param name="propertyName">property name.</param>
        /// <param name="ownerType">type of owner.</param>
        /// <param name="defaultValue">default value.</param>
        /// <param name="validateValueCallback">callback</param>
        protected static void RegisterDependencyProperty<T>(
          ref DependencyProperty property, string propertyName, Type ownerType, T defaultValue, 
          ValidateValueCallback validateValueCallback)
        {
          FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata();
          metadata.DefaultValue = defaultValue;
          metadata.Inherits = true;
          metadata.DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

          // validateValueCallback runs against every value set, including the default. A default
          // it rejects makes registration throw.
          property = DependencyProperty.Register(
            propertyName,
            defaultValue.GetType(),
            ownerType,
            metadata,
            validateValueCallback);
        }

        #endregion
    }
}
