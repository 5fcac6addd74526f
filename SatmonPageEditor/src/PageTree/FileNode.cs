/*
 * Wraps a file as a leaf node of the page tree, asking the project for its page type once at
 * construction. Icon, name and full path are read from that state, and nodes sort by file name.
 */
using System;
using System.IO;
using SatmonPageEditor.Project;
using System.Collections.Generic;

namespace SatmonPageEditor.PageTree
{
	internal class FileNode : INode, IComparable<INode>
	{
		private FileInfo mFileInfo;
		private readonly PageType.PageType mPageType;

		public FileNode(IProject project, FileInfo fileInfo)
		{
			mFileInfo = fileInfo;            
			// The page type is worked out once, when the node is created.
			mPageType = project.GetPageType(mFileInfo.FullName);
		}

		public string Icon
		{
			get
			{
				switch (mPageType)
				{
					case PageType.PageType.Alphanumeric:
						return @"PageTree/Icons/alphanumeric.ico";
					case PageType.PageType.Procedure:
						return @"PageTree/Icons/leanproc.ico";
					case PageType.PageType.Lineplot:
						return @"PageTree/Icons/lineplot.ico";
					case PageType.PageType.Synoptic:
						return @"PageTree/Icons/synoptic.ico";
					case PageType.PageType.Orbit:
						return @"PageTree/Icons/orbit.ico";
					// Types not listed here, including PageTree and Other, share the generic page
					// icon.
					default:
						return @"PageTree/Icons/page.ico"; 
				}
			}
		}

		public string Name
		{
			get { return mFileInfo.Name; }
		}

		public string FullName
		{
			get { return mFileInfo.FullName; }
		}

		public List<INode> Children
		{
			// A new empty list is returned on every call, so a file node never has children and
			// adding to the list changes nothing.
			get { return new List<INode>(); }
		}

		public PageType.PageType Type
		{
			get { return mPageType; }
		}

		public int CompareTo(INode other)
		{
			// Only names are compared, culture-sensitively, so files with the same name in
			// different folders compare as equal.
			return Name.CompareTo(other.Name);
		}
	}
}
