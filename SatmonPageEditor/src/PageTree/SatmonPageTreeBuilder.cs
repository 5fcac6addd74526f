/*
 * Builds an XML page directory that mirrors the folder structure: a Page root of type
 * HA.Satmon.DirectoryPage, DirNode elements for folders, and PageNode elements for pages. It
 * follows a PageTreeIterator's events and keeps mCurrentElement as a cursor. OnDirNode appends a
 * folder element and moves into it, OnFileNode appends a page under the cursor, and OnAscent moves
 * back to the parent. A folder that contains the configured exclusion file is left out together
 * with its whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using SatmonPageEditor.Utils;
using SatmonPageEditor.PageType;

namespace SatmonPageEditor.PageTree
{
	public class SatmonPageTreeBuilder
	{
		private readonly PageTreeIterator mIterator;

		/// <summary>
		/// The insertion point for new elements. It is set to the root by CreatePageTree, and each
		/// descent must be matched by exactly one ascent to stay aligned.
		/// </summary>
		private XmlElement mCurrentElement;

		private readonly XmlDocument mDocument = new XmlDocument();
		private readonly string mRootDirectory;

		public SatmonPageTreeBuilder(PageTreeIterator iterator, string path)
		{
			mIterator = iterator;
			mIterator.OnFileNode += mIterator_OnFileNode;
			mIterator.OnDirNode += mIterator_OnDirNode;
			mIterator.OnAscent += mIterator_OnAscent;
           
			mRootDirectory = Path.GetDirectoryName(path);
		}

		/// <summary>
		/// Pairs with each AddDirNode. Aborted folders get neither a push nor an OnAscent from the
		/// iterator, so the cursor stays balanced.
		/// </summary>
		void mIterator_OnAscent(object sender, EventArgs args)
		{
            XmlElement parentAsXmlElement = mCurrentElement.ParentNode as XmlElement;
			mCurrentElement = parentAsXmlElement;
		}

		private void mIterator_OnDirNode(object sender, PageTreeIteratorEventArgs args)
		{
			DirNode dirNode = (DirNode)args.Node;

            DirectoryInfo info = new DirectoryInfo(dirNode.FullName);
            // The configured name is used as a GetFiles search pattern, so wildcard characters in
            // it would match any file they fit.
            if (info.GetFiles(Config.Instance.DoNotIncludeInPageTreeFileName).Length > 0)
            {
                // The iterator then skips this folder's children and sends no OnAscent, which
                // matches the fact that no element was added.
                mIterator.AbortCurrent = true;
                return;
            }

            AddDirNode(dirNode);
        }

		private void mIterator_OnFileNode(object sender, PageTreeIteratorEventArgs args)
		{
			FileNode fileNode = (FileNode)args.Node;
			AddPageNode(fileNode);
		}

		/// <summary>
		/// As with the index builder, call this once: the document is a field and cannot take a
		/// second root.
		/// </summary>
		public XmlDocument CreatePageTree()
		{
			XmlElement root = mDocument.CreateElement("Page");
			root.SetAttribute("type", "HA.Satmon.DirectoryPage");
			root.SetAttribute("title","Page Directory");
			root.SetAttribute("width","240");
			root.SetAttribute("height","300");
			mDocument.AppendChild(root);

			mCurrentElement = root;

		    mIterator.Iterate();

			return mDocument;
		}

		private void AddDirNode(DirNode dirNode)
		{
			XmlElement dirNodeElement = mDocument.CreateElement("DirNode");
			dirNodeElement.SetAttribute("text", dirNode.Name);
			mCurrentElement.AppendChild(dirNodeElement);

			mCurrentElement = dirNodeElement;
		}

		private void AddPageNode(FileNode fileNode)
		{
			if (fileNode.Type == PageType.PageType.Alphanumeric
                || fileNode.Type == PageType.PageType.Lineplot
                || fileNode.Type == PageType.PageType.Orbit
                || fileNode.Type == PageType.PageType.Other
                || fileNode.Type == PageType.PageType.Procedure
                || fileNode.Type == PageType.PageType.Synoptic)
			{
				XmlElement pageNodeElement = mDocument.CreateElement("PageNode");

				pageNodeElement.SetAttribute("text", GetTitle(fileNode.FullName));

				var relativeDir = PathUtils.RelativePath(mRootDirectory, fileNode.FullName);

				// Splits off the directory part of the relative path. For example, "sub\a.xml"
				// gives "sub" and the hotlink "sub\a.xml", while "a.xml" at the root gives an
				// empty directory and the hotlink "a.xml". Separators stay platform-native here,
				// unlike the forward slashes in the page index.
				var lastIndexOf = relativeDir.LastIndexOf(Path.DirectorySeparatorChar);

				string uri;
				if (lastIndexOf >= 0)
				{
					uri = relativeDir.Substring(0, lastIndexOf);
				}
				else
				{
					uri = String.Empty;
				}

				pageNodeElement.SetAttribute("hotlink", Path.Combine(uri, fileNode.Name));
				
				pageNodeElement.SetAttribute("icon", GetIconName(fileNode.Icon));

				mCurrentElement.AppendChild(pageNodeElement);
			}
		}

		/// <summary>
		/// Keeps only the icon's file name without extension; for example,
		/// "PageTree/Icons/folder.ico" gives "folder".
		/// </summary>
		private static string GetIconName(string path)
			{
				return Path.GetFileNameWithoutExtension(path);
			}

		/// <summary>
		/// Takes "title" from a Page root or "Title" from a PageDef root, as reported by
		/// XmlUtils.GetXmlInfo, and otherwise returns the full path.
		/// </summary>
		private static string GetTitle(string path)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();

			string rootElementName = XmlUtils.GetXmlInfo(path, attributes);

			if (rootElementName == "Page" && attributes.ContainsKey("title"))
			{
				return attributes["title"];
			}
			if (rootElementName == "PageDef" && attributes.ContainsKey("Title"))
			{
				return attributes["Title"];
			}
			return path;
		}
	}
}
