/*
 * Tracks which procedure items are selected and shows it by colour: selected items turn dark blue
 * and Clear sets them back to black. Adding an item also points the matching properties panel,
 * text-only or parameter, at the item's model. It shows that panel, hides the other one and
 * retitles the main window's item properties expander. The list lives in the inherited field
 * mSelectedItems, created by the private constructor, and Instance hands out the one shared
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace SatmonPageEditor.Views.Procedure
{
    public class SelectionManager : SelectionManagerBase
    {
        private static SelectionManager mProcSelectionManager;

        public static SelectionManager Instance
        {
            get
            {
                if (mProcSelectionManager == null)
                {
                    mProcSelectionManager = new SelectionManager();
                }
                return mProcSelectionManager;
            }
        }

        private SelectionManager()
        {
            // Fills the inherited list so that AddItem and Clear never meet null.
            mSelectedItems = new List<FrameworkElement>();
        }

        private SatmonPageEditor.UserControls.ProcTextOnlyProperties ProcTextOnlyProperties
        {
            get
            {
                return ViewManager.Instance.ProcTextOnlyProperties;
            }
        }
        private SatmonPageEditor.UserControls.ProcParamProperties ProcParamProperties
        {
            get
            {
                return ViewManager.Instance.ProcParamProperties;
            }
        }

        /// <summary>
        /// Each selected item must be a ContentControl, since each is cast to one before its
        /// background is reset.
        /// </summary>
        public override void Clear()
        {
            foreach (FrameworkElement selectedItem in mSelectedItems)
            {
                ((ContentControl)(selectedItem)).Background = Brushes.Black;
            }
            mSelectedItems.Clear();
        }

        /// <summary>
        /// The item added last always becomes mLastSelectedItem and decides which properties panel
        /// is shown. The model is assigned before CreateBindings runs, so the bindings target it. A
        /// Tag of any other type leaves both panels untouched. An item already in the list is not
        /// added twice, but it is still recoloured and becomes the last one.
        /// </summary>
        public override void AddItem(FrameworkElement item)
        {
            mLastSelectedItem = item;
            if (item.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcTextOnly))
            {
                SatmonPageEditor.Models.Procedure.ProcTextOnly textField = (SatmonPageEditor.Models.Procedure.ProcTextOnly)item.Tag;
                ProcTextOnlyProperties.ProcTextOnly = textField;
                ProcTextOnlyProperties.Visibility = Visibility.Visible;
                ProcParamProperties.Visibility = Visibility.Collapsed;
                ProcTextOnlyProperties.CreateBindings();
                MainWindow.ItemPropertiesExpander.Header = SatmonPageEditor.Utils.UserInterfaceUtils.CreateHeader("Selected Text Field Properties");
            }
            else if (item.Tag.GetType() == typeof(SatmonPageEditor.Models.Procedure.ProcParam))
            {
                SatmonPageEditor.Models.Procedure.ProcParam paramField = (SatmonPageEditor.Models.Procedure.ProcParam)item.Tag;
                ProcParamProperties.ProcParam = paramField;
                ProcParamProperties.Visibility = Visibility.Visible;
                ProcTextOnlyProperties.Visibility = Visibility.Collapsed;
                ProcParamProperties.CreateBindings();
                MainWindow.ItemPropertiesExpander.Header = SatmonPageEditor.Utils.UserInterfaceUtils.CreateHeader("Selected Parameter Field Properties");
            }
            if (!mSelectedItems.Contains(item))
            {
                mSelectedItems.Add(item);
            }
            ((ContentControl)(item)).Background = Brushes.DarkBlue;
        }

        public override Rect BoundingRect
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
    }
}
