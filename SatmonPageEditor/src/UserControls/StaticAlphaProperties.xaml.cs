/*
 * Property panel for fixed text elements: it shows one StaticAlpha through data bindings and turns
 * edits into commands for the editor's controller. Each handler builds one update-property command
 * for every selected item whose Tag is a StaticAlpha. It wraps those commands in a MacroCommand,
 * hands it to the current controller and executes it. Set StaticAlpha before calling
 * CreateBindings, because the bindings read mStaticAlpha when they are created. Both color
 * handlers share the custom colors kept in CustomColors.Instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using SatmonPageEditor.Commands;
using SatmonPageEditor.Converters;
using SatmonPageEditor.Models.Alphanumeric;
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.UserControls
{
	/// <summary>
	/// StaticAlphaProperties.xaml 的交互逻辑
	/// </summary>
	public partial class StaticAlphaProperties
    {
        #region Singleton pattern
        /// <summary>
        /// Backing field for the single panel, created lazily by Instance.
        /// </summary>
        private static StaticAlphaProperties mStaticAlphaProperties;

        public static StaticAlphaProperties Instance
        {
            get
            {
                // The first read builds the panel and runs InitializeComponent. Later reads return
                // the same object, so its controls and binding source carry over between
                // selections.
                if (mStaticAlphaProperties == null)
                {
                    mStaticAlphaProperties = new StaticAlphaProperties();
                }
                return mStaticAlphaProperties;
            }
        }
        #endregion

        /// <summary>
        /// Resolved through ViewManager.Instance on each access, so commands go to whatever
        /// controller the view manager holds when the event fires.
        /// </summary>
        private SatmonPageEditor.Controllers.ANDController Controller =>
            SatmonPageEditor.Views.Alphanumeric.ViewManager.Instance.Controller;

        /// <summary>
        /// Also read fresh on each access. Handlers act on the selection current at event time, not
        /// on mStaticAlpha.
        /// </summary>
        private SatmonPageEditor.Views.Alphanumeric.SelectionManager SelectionManager =>
            SatmonPageEditor.Views.Alphanumeric.ViewManager.Instance.SelectionManager;

        /// <summary>
        /// The element that the controls display after CreateBindings. Edits go to every selected
        /// StaticAlpha, which can include elements other than this one.
        /// </summary>
        private StaticAlpha mStaticAlpha;

        private StaticAlphaProperties()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The setter only stores the value and does not rebind. Call CreateBindings afterwards for
		/// the controls to show the new element.
		/// </summary>
		public StaticAlpha StaticAlpha
        {
            get { return mStaticAlpha; }
            set { mStaticAlpha = value; }
        }

        /// <summary>
        /// 点击字符串的字体颜色按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void faForeColor_Click(object sender, RoutedEventArgs e)
        {
            // 打开颜色选择窗口
            var dlg = new ColorDialog();
            var colorCollection = CustomColors.Instance; // 单例，初始值为一个空的集合
            // The shared collection is loaded into the dialog and written back on OK, so custom
            // colors picked here also appear in the background-color dialog.
            dlg.CustomColors = colorCollection.Colors;

            // 选择颜色，点击“确定”按钮后，会执行后面的逻辑
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // 定制颜色不断添加
                colorCollection.Colors = dlg.CustomColors;

                // 将颜色值转换成字符串
                var colorValue = dlg.Color;
                
                // 将“更改统一图元属性”的命令推入队列
                var commandQueue = new System.Collections.Generic.List<ICommand>();
                // Items whose Tag is not a StaticAlpha (lines among them) are skipped, so a mixed
                // selection changes only its fixed text elements.
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    var staticAlpha = item.Tag as StaticAlpha;
                    if (staticAlpha != null)
                    {
                        // Every selected element gets a command carrying the same color string.
                        commandQueue.Add(
                            UpdatePropertyCommandFactory.CreateCommand(staticAlpha, "ForeColor", SatmonPageEditor.Utils.ColorUtils.ColorToString(colorValue)));
                    }
                }
                
                // 执行
                Controller.Command = new MacroCommand(commandQueue);
                // The per-element updates run as one MacroCommand. With no StaticAlpha selected,
                // the list is empty and the macro is still executed.
                Controller.ExecuteCommand();
            }
        }

        /// <summary>
        /// 点击字符串的背景色按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void faBackColor_Click(object sender, RoutedEventArgs e)
        {
            // 打开颜色选择窗口
            var dlg = new ColorDialog();
            // Same shared custom-color collection as the font-color handler.
            var colorCollection = SatmonPageEditor.Utils.CustomColors.Instance; // 单例，初始值为一个空的集合
            dlg.CustomColors = colorCollection.Colors;

            // 选择颜色，点击“确定”按钮后，会执行后面的逻辑
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // 定制颜色不断添加
                colorCollection.Colors = dlg.CustomColors;

                // 将颜色值转换成字符串
                var colorValue = dlg.Color;
                
                // 将“更改统一图元属性”的命令推入队列
                var commandQueue = new System.Collections.Generic.List<ICommand>();
                // As in the font-color handler, only items tagged with a StaticAlpha get a
                // command.
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    var staticAlpha = item.Tag as StaticAlpha;
                    if (staticAlpha != null)
                    {
                        commandQueue.Add(UpdatePropertyCommandFactory.CreateCommand(staticAlpha, "BackColor", SatmonPageEditor.Utils.ColorUtils.ColorToString(colorValue)));
                    }
                }
                // 执行
                Controller.Command = new MacroCommand(commandQueue);
                Controller.ExecuteCommand();
            }
        }
        
        /// <summary>
        /// 修改图元名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saParameterName_LostFocus(object sender, RoutedEventArgs e)
        {
            // 如果输入不为空
            if (saParamName.Text != string.Empty)
            {
                // Runs only for non-empty text, so clearing the name box leaves every selected
                // element's name unchanged.
                var commandQueue = new System.Collections.Generic.List<ICommand>();
                foreach (FrameworkElement item in SelectionManager.SelectedItems)
                {
                    var staticAlpha = item.Tag as StaticAlpha;
                    if (staticAlpha != null)
                    {
                        // Every selected element receives the same name text.
                        commandQueue.Add(UpdatePropertyCommandFactory.CreateCommand(staticAlpha, "ParamName", saParamName.Text));
                    }
                }
                Controller.Command = new MacroCommand(commandQueue);
                Controller.ExecuteCommand();
            }
        }
        
        /// <summary>
        /// 修改超级链接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void faHotlink_LostFocus(object sender, RoutedEventArgs e)
        {
            // There is no emptiness check here, so an empty box clears the hotlink on each
            // selected StaticAlpha.
            var commandQueue = new System.Collections.Generic.List<ICommand>();
            foreach (FrameworkElement item in SelectionManager.SelectedItems)
            {
                var staticAlpha = item.Tag as StaticAlpha;
                if (staticAlpha != null)
                {
                    commandQueue.Add(UpdatePropertyCommandFactory.CreateCommand(staticAlpha, "Hotlink", saHotlink.Text));
                }
            }
            Controller.Command = new MacroCommand(commandQueue);
            Controller.ExecuteCommand();
        }

		#region 数据绑定
		/// <summary>
		/// 创建绑定关系
		/// </summary>
		public void CreateBindings()
		{
			// 将字符串属性和绑定到这个位置上
			DataBindingUtils.CreateBinding(mStaticAlpha, AlphaBase.ForeColorProperty, faForeColor, 
                ContentProperty, ConverterFactory.GetColorStringToColorButtonConverter());
			// Colors are stored as strings, and the converter turns that string into the button's
			// content.
			DataBindingUtils.CreateBinding(mStaticAlpha, AlphaBase.BackColorProperty, faBackColor, 
                ContentProperty, ConverterFactory.GetColorStringToColorButtonConverter());
			// This binding carries the non-empty validation rule, which matches the empty-text
			// check in saParameterName_LostFocus.
			DataBindingUtils.CreateBinding(mStaticAlpha, StaticAlpha.ParamNameProperty, saParamName, 
                System.Windows.Controls.TextBox.TextProperty, ValidationRules.ValidationRuleFactory.GetTextNonemptyValidationRule());
            // No converter or rule is used here, so the hotlink text is bound as it is.
            DataBindingUtils.CreateBinding(mStaticAlpha, AlphaBase.HotlinkProperty, saHotlink, System.Windows.Controls.TextBox.TextProperty); // 可以为空
        }
		#endregion
	}
}
