/*
 * Page-tree node for a directory. Its children are listed from disk anew on every access:
 * subdirectories first, then the *.xml files, with each group sorted separately by List.Sort. If
 * the subdirectories cannot be listed, the node reports no children at all.
 */
using System;
using SatmonPageEditor.Project;
using System.Collections.Generic;
using System.IO;

namespace SatmonPageEditor.PageTree
{
	public class DirNode : INode, IComparable<INode>
	{
		private DirectoryInfo mDirectoryInfo;
		private readonly IProject mProject;

		public DirNode(IProject project, DirectoryInfo directoryInfo)
		{
			mProject = project;
			mDirectoryInfo = directoryInfo;
		}

		public string Name
		{
			get { return mDirectoryInfo.Name; }
		}

		public string FullName
		{
			get { return mDirectoryInfo.FullName; }
		}
        
		public string Icon
		{
			get { return @"PageTree/Icons/folder.ico"; }
		}

		/// <summary>
		/// The list is rebuilt from disk on each get, so callers see current contents but pay for a
		/// directory scan every time.
		/// </summary>
		public List<INode> Children
		{
			get
			{
				List<INode> all = new List<INode>();

			    DirectoryInfo[] directories;
			    try
			    {
			        directories = mDirectoryInfo.GetDirectories();
                }
			    catch 
			    {
			        // An unreadable directory yields an empty list instead of throwing, so a tree
			        // walk passes over its contents.
			        return all;
			    }

                List<INode> dirs = new List<INode>(); 
                foreach (var directoryInfo in directories)
				{
                    dirs.Add(new DirNode(mProject, directoryInfo));
				}
                // Sorting uses CompareTo below, which orders subdirectories by name.
                dirs.Sort();
                all.AddRange(dirs);

				FileInfo[] files = mDirectoryInfo.GetFiles("*.xml");

                List<INode> pages = new List<INode>();
				foreach (var fileInfo in files)
				{
					pages.Add(new FileNode(mProject, fileInfo));
				}
                pages.Sort();
                all.AddRange(pages);

				return all;
			}
		}

		/// <summary>
		/// Uses string.CompareTo, a culture-sensitive comparison, on the Name of both nodes.
		/// </summary>
		public int CompareTo(INode other)
		{
			return Name.CompareTo(other.Name);
		}
	}
}
