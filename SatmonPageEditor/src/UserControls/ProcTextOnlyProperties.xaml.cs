/*
 * Serves as a single shared properties panel for editing the Text and Hotlink of procedure
 * text-only items. CreateBindings ties the panel's two text boxes to whichever ProcTextOnly was
 * assigned through the ProcTextOnly property, so that property must be set first. When either box
 * loses focus, its value is written to every selected item whose tag is a ProcTextOnly, as one
 * macro command executed by the view manager's controller.
 */
using SatmonPageEditor.Commands;
using SatmonPageEditor.Controllers;
using SatmonPageEditor.Models.Procedure;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views;
using SatmonPageEditor.Views.Procedure;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SatmonPageEditor.UserControls
{
	/// <summary>
	/// Interaction logic for ProcTextOnlyProperties.xaml
	/// </summary>
	public partial class ProcTextOnlyProperties : UserControl
	{
		private ProcTextOnly mProcTextOnly;
		/// <summary>
		/// Created on first access of Instance; the private constructor makes every caller share
		/// this one panel.
		/// </summary>
		private static ProcTextOnlyProperties mProcTextOnlyProperties;

		public static ProcTextOnlyProperties Instance
		{
			get
			{
				if (mProcTextOnlyProperties == null)
				{
					mProcTextOnlyProperties = new ProcTextOnlyProperties();
				}
				return mProcTextOnlyProperties;
			}
		}

		private ProcTextOnlyProperties()
		{
			InitializeComponent();
		}

		private SelectionManager SelectionManager
		{
			get { return ViewManager.Instance.SelectionManager; }
		}

		private ProcController Controller
		{
			get { return ViewManager.Instance.Controller; }
		}

		public ProcTextOnly ProcTextOnly
		{
			get { return mProcTextOnly; }
			set { mProcTextOnly = value; }
		}

		/// <summary>
		/// Builds one update command per selected ProcTextOnly so the edit runs as a single macro
		/// command, and skips items tagged with anything else. Each selected element is cast to
		/// ContentControl before its tag is read. With no matching items, an empty macro is still
		/// executed.
		/// </summary>
		private void procTextOnlyText_LostFocus(object sender, RoutedEventArgs e)
		{
			List<ICommand> commandList = new List<ICommand>();
			foreach (FrameworkElement item in SelectionManager.SelectedItems)
			{
				ProcTextOnly textOnly = ((ContentControl)(item)).Tag as ProcTextOnly;
				if (textOnly != null)
				{
					commandList.Add(UpdatePropertyCommandFactory.CreateCommand<string>(textOnly, "Text", procTextOnlyText.Text));
				}
			}
			Controller.Command = new MacroCommand(commandList);
			Controller.ExecuteCommand();
		}

		/// <summary>
		/// Same pattern as the text handler, but writes the Hotlink property from the hotlink box.
		/// </summary>
		private void procTextOnlyHotlink_LostFocus(object sender, RoutedEventArgs e)
		{
			List<ICommand> commandList = new List<ICommand>();
			foreach (FrameworkElement item in SelectionManager.SelectedItems)
			{
				ProcTextOnly textOnly = ((ContentControl)(item)).Tag as ProcTextOnly;
				if (textOnly != null)
				{
					commandList.Add(UpdatePropertyCommandFactory.CreateCommand<string>(textOnly, "Hotlink", procTextOnlyHotlink.Text));
				}
			}
			Controller.Command = new MacroCommand(commandList);
			Controller.ExecuteCommand();
		}

		/// <summary>
		/// Binds only the item held in mProcTextOnly, not the whole selection; Hotlink binds
		/// through the property declared on ProcBase.
		/// </summary>
		public void CreateBindings()
		{
			DataBindingUtils.CreateBinding(mProcTextOnly, ProcTextOnly.TextProperty, procTextOnlyText, TextBox.TextProperty);
			DataBindingUtils.CreateBinding(mProcTextOnly, ProcBase.HotlinkProperty, procTextOnlyHotlink, TextBox.TextProperty);
		}
	}
}
