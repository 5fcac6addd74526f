/*
 * Property panel for fixed text items in the alphanumeric editor, showing and editing foreground
 * colour, background colour, text and hotlink. Each edit handler builds one property-update
 * command per selected element whose Tag is a FixedAlpha. It then wraps them in a MacroCommand and
 * hands it to the view manager's controller to execute. CreateBindings connects the panel's
 * controls to whichever FixedAlpha was last assigned through the FixedAlpha property, so that
 * assignment must come first. Both colour dialogs load and save the shared CustomColors palette.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views.Alphanumeric;

namespace SatmonPageEditor.UserControls
{
	/// <summary>
	/// Interaction logic for FixedAlphaProperties.xaml
	/// </summary>
	public partial class FixedAlphaProperties : UserControl
	{
		private FixedAlpha mFixedAlpha;
		/// <summary>
		/// Created on first read of Instance; the constructor is private, so Instance is the only
		/// way to obtain the panel.
		/// </summary>
		private static FixedAlphaProperties mFixedAlphaProperties;

		public static FixedAlphaProperties Instance
		{
			get
			{
				if (mFixedAlphaProperties == null)
				{
					mFixedAlphaProperties = new FixedAlphaProperties();
				}
				return mFixedAlphaProperties;
			}
		}

		/// <summary>
		/// Controller and SelectionManager are looked up on ViewManager at every access instead of
		/// being stored, so they follow whatever the view manager currently holds.
		/// </summary>
		private Controllers.ANDController Controller
		{
			get
			{
				return Views.Alphanumeric.ViewManager.Instance.Controller;
			}
		}

		private SelectionManager SelectionManager
		{
			get
			{
				return Views.Alphanumeric.ViewManager.Instance.SelectionManager;
			}
		}

		private FixedAlphaProperties()
		{
			InitializeComponent();
		}


		/// <summary>
		/// The item the bindings display; assigning it does not rebind anything, so CreateBindings
		/// has to be called after setting it.
		/// </summary>
		public FixedAlpha FixedAlpha
		{
			get { return mFixedAlpha; }
			set { mFixedAlpha = value; }
		}

		private void faForeColor_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
			CustomColors customColors = CustomColors.Instance;
			// Loading the shared custom colours before the dialog and storing them back after OK
			// keeps the user's custom palette between the two colour buttons.
			colorDialog.CustomColors = customColors.Colors;
			if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				customColors.Colors = colorDialog.CustomColors;
				System.Drawing.Color color = colorDialog.Color;

				List<ICommand> commands = new List<ICommand>();
				foreach (FrameworkElement fe in SelectionManager.SelectedItems)
				{
					// Elements whose Tag is not a FixedAlpha (lines among them) are skipped, so a
					// mixed selection only changes the fixed text items.
					FixedAlpha selectedFixedAlpha = fe.Tag as FixedAlpha;
					if (selectedFixedAlpha != null)
					{
						// The colour is stored as a string produced by ColorUtils.ColorToString,
						// the same form the colour bindings convert back into button content.
						commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(selectedFixedAlpha, "ForeColor", ColorUtils.ColorToString(color)));
					}
				}
				// All per-item changes go into one macro, so the controller runs them as a single
				// command; if the selection holds no FixedAlpha, the macro is empty.
				Controller.Command = new MacroCommand(commands);
				Controller.ExecuteCommand();
			}
		}

		private void faBackColor_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
			CustomColors customColors = CustomColors.Instance;
			colorDialog.CustomColors = customColors.Colors;
			if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				customColors.Colors = colorDialog.CustomColors;
				System.Drawing.Color color = colorDialog.Color;

				List<ICommand> commands = new List<ICommand>();
				foreach (FrameworkElement fe in SelectionManager.SelectedItems)
				{
					FixedAlpha selectedFixedAlpha = fe.Tag as FixedAlpha;
					if (selectedFixedAlpha != null)
					{
						commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(selectedFixedAlpha, "BackColor", ColorUtils.ColorToString(color)));
					}
				}
				Controller.Command = new MacroCommand(commands);
				Controller.ExecuteCommand();
			}
		}

		private void faText_LostFocus(object sender, RoutedEventArgs e)
		{
			// Empty text is never applied, in line with the nonempty validation rule on the text
			// binding, so the items keep their previous text.
			if (faText.Text != string.Empty)
			{
				List<ICommand> commands = new List<ICommand>();
				foreach (FrameworkElement fe in SelectionManager.SelectedItems)
				{
					FixedAlpha selectedFixedAlpha = fe.Tag as FixedAlpha;
					if (selectedFixedAlpha != null)
					{
						commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(selectedFixedAlpha, "Text", faText.Text));
					}
				}
				Controller.Command = new MacroCommand(commands);
				Controller.ExecuteCommand();
			}
		}

		/// <summary>
		/// Unlike the text handler, this runs even when the box is empty, so clearing it clears the
		/// hotlink on every selected fixed item.
		/// </summary>
		private void faHotlink_LostFocus(object sender, RoutedEventArgs e)
		{
			List<ICommand> commands = new List<ICommand>();
			foreach (FrameworkElement fe in SelectionManager.SelectedItems)
			{
				FixedAlpha selectedFixedAlpha = fe.Tag as FixedAlpha;
				if (selectedFixedAlpha != null)
				{
					commands.Add(UpdatePropertyCommandFactory.CreateCommand<string>(selectedFixedAlpha, "Hotlink", faHotlink.Text));
				}
			}
			Controller.Command = new MacroCommand(commands);
			Controller.ExecuteCommand();
		}

		public void CreateBindings()
		{
			// Colour bindings pass through a converter that turns the stored colour string into
			// the button's content.
			DataBindingUtils.CreateBinding(mFixedAlpha, AlphaBase.ForeColorProperty, faForeColor, ContentControl.ContentProperty, ConverterFactory.GetColorStringToColorButtonConverter());
			DataBindingUtils.CreateBinding(mFixedAlpha, AlphaBase.BackColorProperty, faBackColor, ContentControl.ContentProperty, ConverterFactory.GetColorStringToColorButtonConverter());

			DataBindingUtils.CreateBinding(mFixedAlpha, FixedAlpha.TextProperty, faText, TextBox.TextProperty, ValidationRules.ValidationRuleFactory.GetTextNonemptyValidationRule());
			DataBindingUtils.CreateBinding(mFixedAlpha, AlphaBase.HotlinkProperty, faHotlink, TextBox.TextProperty);
		}
	}
}
