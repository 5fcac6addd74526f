/*
 * Adapts the single DragWrapPanel to the IWrapPanelManager interface that procedure commands
 * receive, so they can add, insert, remove and find items without holding the panel. It keeps no
 * state besides its own instance: each member fetches the panel from ViewManager.Instance on every
 * call and forwards to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SatmonPageEditor.Views.Procedure
{
    public class ProcWrapPanelManager : IWrapPanelManager
    {
        private static ProcWrapPanelManager mProcWrapPanelManager;

        /// <summary>
        /// Created on first access; the private constructor makes this the only way to get one.
        /// </summary>
        public static ProcWrapPanelManager Instance
        {
            get
            {
                if (mProcWrapPanelManager == null)
                {
                    mProcWrapPanelManager = new ProcWrapPanelManager();
                }
                return mProcWrapPanelManager;
            }
        }

        private ProcWrapPanelManager()
        {

        }

        private DragWrapPanel DragWrapPanel
        {
            get
            {
                return ViewManager.Instance.DragWrapPanel;
            }
        }

        public void AddItem(UIElement elem)
        {
            DragWrapPanel.Children.Add(elem);
        }

        /// <summary>
        /// Accepts only indexes 0 to Count-1 and inserts in front of the item now at that index.
        /// With 3 children, index 3 or -1 returns false and nothing is added, so a caller that
        /// wants to append must use AddItem.
        /// </summary>
        public bool InsertItem(int index, UIElement elem)
        {
            if (index >= 0 && index < DragWrapPanel.Children.Count)
            {
                DragWrapPanel.Children.Insert(index, elem);
                return true;
            }
            return false;
        }

        public void RemoveItem(UIElement elem)
        {
            DragWrapPanel.Children.Remove(elem);
        }

        /// <summary>
        /// Write-only; it sets the panel's background.
        /// </summary>
        public Brush Background
        {
            set
            {
                DragWrapPanel.Background = value;
            }
        }

        public double Width
        {
            get
            {
                return DragWrapPanel.Width;
            }
            set
            {
                DragWrapPanel.Width = value;
            }
        }

        public double Height
        {
            get
            {
                return DragWrapPanel.Height;
            }
            set
            {
                DragWrapPanel.Height = value;
            }
        }

        /// <summary>
        /// Returns -1 when elem is not a child of the panel.
        /// </summary>
        public int GetItemIndex(UIElement elem)
        {
            return DragWrapPanel.Children.IndexOf(elem);
        }

        /// <summary>
        /// Hands out the panel's live Children collection, so changes made through it show up in
        /// the panel at once.
        /// </summary>
        public UIElementCollection Elements
        {
            get { return DragWrapPanel.Children; }
        }

        public void Clear()
        {
            DragWrapPanel.Children.Clear();
        }

        public AdornerLayer AdornerLayer
        {
            get { return DragWrapPanel.AdornerLayer; }
            set { DragWrapPanel.AdornerLayer = value; }
        }

        /// <summary>
        /// Forwards the check to the panel, which paints invalid parameter items red.
        /// </summary>
        public void OnCheckPageForInvalidItems(object sender, SatmonPageEditor.Models.CheckPageEventArgs args)
        {
            DragWrapPanel.OnCheckPageForInvalidItems(sender, args);
        }
    }
}
