using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace SatmonPageEditor.Utils
{
    /// <summary>
    /// The recent files of a menu. It sits as a separator in the menu and puts one numbered item per
    /// recent file right below itself; clicking an item raises MenuClick with that file. The list
    /// is kept in an XML file given by UseXmlPersister.
    /// </summary>
    public class RecentFileList : Separator
    {
        #region Fields

        /// <summary>
        /// The most files the list keeps; inserting one more drops the oldest.
        /// </summary>
        public const int MaxNumberOfFiles = 9;

        private readonly List<string> mFiles = new List<string>();
        private readonly List<MenuItem> mMenuItems = new List<MenuItem>();
        private string mPersisterFilepath;

        #endregion

        #region Events

        /// <summary>
        /// Carries the file of the clicked item.
        /// </summary>
        public class MenuClickEventArgs : EventArgs
        {
            private readonly string mFilepath;

            public MenuClickEventArgs(string filepath)
            {
                mFilepath = filepath;
            }

            public string Filepath
            {
                get { return mFilepath; }
            }
        }

        public event EventHandler<MenuClickEventArgs> MenuClick;

        #endregion

        #region Constructor

        public RecentFileList()
        {
            // Hidden while the list is empty, so no separator stands alone in the menu.
            Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Keeps the list in <paramref name="filepath"/> and shows the files already stored there.
        /// </summary>
        public void UseXmlPersister(string filepath)
        {
            mPersisterFilepath = filepath;
            mFiles.Clear();
            if (File.Exists(filepath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filepath);
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    XmlElement elem = node as XmlElement;
                    if (elem != null && elem.Name == "RecentFile" && mFiles.Count < MaxNumberOfFiles)
                        mFiles.Add(elem.InnerText);
                }
            }
            UpdateMenu();
        }

        /// <summary>
        /// Puts <paramref name="filepath"/> at the top of the list (moving it there if it is
        /// already listed) and stores the list.
        /// </summary>
        public void InsertFile(string filepath)
        {
            mFiles.RemoveAll(f => string.Equals(f, filepath, StringComparison.OrdinalIgnoreCase));
            mFiles.Insert(0, filepath);
            if (mFiles.Count > MaxNumberOfFiles)
                mFiles.RemoveRange(MaxNumberOfFiles, mFiles.Count - MaxNumberOfFiles);
            Save();
            UpdateMenu();
        }

        #endregion

        #region Private methods

        private void Save()
        {
            if (mPersisterFilepath == null)
                return;
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("RecentFiles");
            doc.AppendChild(root);
            foreach (string file in mFiles)
            {
                XmlElement elem = doc.CreateElement("RecentFile");
                elem.InnerText = file;
                root.AppendChild(elem);
            }
            doc.Save(mPersisterFilepath);
        }

        /// <summary>
        /// Replaces the file items below this separator in the parent menu.
        /// </summary>
        private void UpdateMenu()
        {
            MenuItem menu = Parent as MenuItem;
            if (menu == null)
                return;
            foreach (MenuItem item in mMenuItems)
                menu.Items.Remove(item);
            mMenuItems.Clear();

            int index = menu.Items.IndexOf(this) + 1;
            for (int i = 0; i < mFiles.Count; i++)
            {
                MenuItem item = new MenuItem();
                // "_1" makes the number the access key; underscores in the path are doubled so
                // they show as written.
                item.Header = "_" + (i + 1) + " " + mFiles[i].Replace("_", "__");
                item.Tag = mFiles[i];
                item.Click += MenuItem_Click;
                menu.Items.Insert(index + i, item);
                mMenuItems.Add(item);
            }
            Visibility = mFiles.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (MenuClick != null)
                MenuClick(this, new MenuClickEventArgs((string)((MenuItem)sender).Tag));
        }

        #endregion
    }
}
