/*
 * Depth-first walk over page-tree nodes that reports each node through events. OnDirNode fires
 * before a directory's children, OnFileNode fires for each file, and OnAscent fires after a
 * directory's children are done. Subscribers steer the walk through AbortCurrent. Setting it in an
 * OnDirNode handler skips that directory's children and its OnAscent, and the flag is reset once
 * it has been acted on. Nodes that are neither DirNode nor FileNode are passed over without an
 * event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SatmonPageEditor.PageTree
{
	/// <summary>
	/// Event data that carries the visited node and the iterator that raised the event.
	/// </summary>
	public class PageTreeIteratorEventArgs:EventArgs
	{
		readonly object mSender;
		readonly INode mNode;

		public PageTreeIteratorEventArgs(object sender, INode node)
		{
			mSender = sender;
			mNode = node;
		}

		public object Sender
		{
			get { return mSender; }
		}

		public INode Node
		{
			get { return mNode; }
		}
	}
    public class PageTreeIterator
    {
		public delegate void DirNodeHandler(object sender, PageTreeIteratorEventArgs args);
		public delegate void FileNodeHandler(object sender, PageTreeIteratorEventArgs args);
		public delegate void AscentHandler(object sender, EventArgs args);

		public event DirNodeHandler OnDirNode;
		public event FileNodeHandler OnFileNode;
		public event AscentHandler OnAscent;
	    
		private ICollection<INode> mNodes;
	    /// <summary>
	    /// Checked after each OnDirNode and at the start of each walk or nested visit. When it is
	    /// set in OnDirNode, no OnAscent follows for that directory, so handlers that push state on
	    /// OnDirNode must not push when they abort. If it is set in an OnFileNode handler, the next
	    /// node visited inside a subdirectory is skipped.
	    /// </summary>
	    public bool AbortCurrent { get; set; }

		public PageTreeIterator(INode root)
		{
            ICollection<INode> nodes = new List<INode>();
            nodes.Add(root);
            mNodes = nodes;
		}

		public PageTreeIterator(ICollection<INode> nodes)
		{
			mNodes = nodes;
		}

		/// <summary>
		/// Keeps only items that implement INode; other items in the collection are dropped.
		/// </summary>
		public PageTreeIterator(ItemCollection items)
		{
			List<INode> nodes = new List<INode>();
			foreach (var item in items)
			{
				var node = item as INode;
				if (node != null)
				{
					nodes.Add(node);
				}
			}
		    mNodes = nodes;
		}

        /// <summary>
        /// Visits the roots in collection order. If AbortCurrent is already set before the walk,
        /// the whole walk is skipped once. An abort on a top-level directory moves on to the next
        /// root.
        /// </summary>
        public void Iterate()
        {
	        if (mNodes != null)
	        {
				if (AbortCurrent)
				{
					AbortCurrent = false;
					return;
				}

				foreach (var node in mNodes)
				{
					DirNode dirNode = node as DirNode;
					if (dirNode != null)
					{
						if (OnDirNode != null)
						{
							OnDirNode(this, new PageTreeIteratorEventArgs(this, dirNode));
						}

				        if (AbortCurrent)
				        {
					        AbortCurrent = false;
					        // For a root, continue skips that root's children and OnAscent but
					        // still reaches the FileNode test below, which a DirNode does not
					        // pass.
					        continue;
				        }

				        // Children reads the directory from disk at this point, so changes made by
				        // handlers earlier in the walk are visible.
				        foreach (INode child in dirNode.Children)
						{
							Iterate(child);
						}

						if (OnAscent != null)
						{
							OnAscent(this, new EventArgs());
						}
					}

					FileNode fileNode = node as FileNode;
					if (fileNode != null)
					{
                        if (OnFileNode != null)
                        {
                            OnFileNode(this, new PageTreeIteratorEventArgs(this, fileNode));
                        }
					}
				}
	        }
	    }

        /// <summary>
        /// Same steps as the root loop, applied recursively; the recursion depth equals the
        /// directory depth.
        /// </summary>
        private void Iterate(INode node)
        {
            if (AbortCurrent)
            {
                AbortCurrent = false;
                return;
            }

            DirNode dirNode = node as DirNode;
            if (dirNode != null)
            {
                if (OnDirNode != null)
                {
                    OnDirNode(this, new PageTreeIteratorEventArgs(this, dirNode));
                }

                if (AbortCurrent)
                {
                    AbortCurrent = false;
                    return;
                }

                foreach (INode child in dirNode.Children)
                {
                    Iterate(child);
                }

                if (OnAscent != null)
                {
                    OnAscent(this, new EventArgs());
                }
            }

            FileNode fileNode = node as FileNode;
            if (fileNode != null)
            {
                if (OnFileNode != null)
                {
                    OnFileNode(this, new PageTreeIteratorEventArgs(this, fileNode));
                }
            }            
        }
    }
}
