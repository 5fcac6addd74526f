/*
 * Builds a CSV index that maps each parameter name to the page files that use it. The constructor
 * subscribes to a PageTreeIterator's file events. CreateCSVIndex runs the walk, during which each
 * alphanumeric, procedure, lineplot or synoptic page is loaded as XML and its parameter names are
 * gathered through IndexUtils into a sorted dictionary. It then writes one line per parameter. A
 * page that fails to load or index is skipped without a trace, and other page types are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using SatmonPageEditor.Utils;
using System.Text;
using SatmonPageEditor.PageType;

namespace SatmonPageEditor.PageTree
{
	public class CSVPageIndexBuilder
	{
		private readonly PageTreeIterator mIterator;
		/// <summary>
		/// Keys are parameter names, kept in sorted order so the CSV lines come out sorted. Each
		/// value lists file names in the order the walk met them. The dictionary is never cleared,
		/// so it keeps what earlier walks collected.
		/// </summary>
		private readonly SortedDictionary<string, List<string>> mParameterToFileNames = new SortedDictionary<string, List<string>>();

		public CSVPageIndexBuilder(PageTreeIterator iterator)
		{
			mIterator = iterator;
			// Subscribing here means every later Iterate on this iterator feeds this builder,
			// including walks started by other code.
			mIterator.OnFileNode += mIterator_OnFileNode;
		}

		/// <summary>
		/// The four branches share one pattern: load, extract the parameter names, record them.
		/// Each branch catches every exception, so one unreadable or malformed page cannot stop the
		/// walk.
		/// </summary>
		void mIterator_OnFileNode(object sender, PageTreeIteratorEventArgs args)
		{
			FileNode fileNode = (FileNode)args.Node;

			switch (fileNode.Type)
			{
				case PageType.PageType.Alphanumeric:
					try
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(fileNode.FullName);
						var fromAndPage = IndexUtils.IndexAndPage(doc, fileNode.FullName);
						// Only the bare file name is recorded, for example "Power" for
						// "Power.xml", so the index loses the page's directory.
						AddToIndex(mParameterToFileNames, fromAndPage, Path.GetFileNameWithoutExtension(fileNode.Name));
					}
					catch (Exception)
					{
						
					}
					break;
				case PageType.PageType.Procedure:
					try
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(fileNode.FullName);
						var fromProc = IndexUtils.IndexProcPage(doc, fileNode.FullName);
						AddToIndex(mParameterToFileNames, fromProc, Path.GetFileNameWithoutExtension(fileNode.Name));
					}
					catch (Exception)
					{
						
					}
					break;
				case PageType.PageType.Lineplot:
					try
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(fileNode.FullName);
						var fromGrdPage = IndexUtils.IndexGrdPage(doc, fileNode.FullName);
						AddToIndex(mParameterToFileNames, fromGrdPage, Path.GetFileNameWithoutExtension(fileNode.Name));
					}
					catch (Exception)
					{
						
					}
					break;
				case PageType.PageType.Synoptic:
					try
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(fileNode.FullName);
						var fromSynPage = IndexUtils.IndexSynopticsPage(doc, fileNode.FullName);
						AddToIndex(mParameterToFileNames, fromSynPage, Path.GetFileNameWithoutExtension(fileNode.Name));
					}
					catch (Exception)
					{
						
					}
					break;
			}
		}

	    /// <summary>
	    /// The full walk runs before anything is written, so the dictionary is complete when the
	    /// lines are produced.
	    /// </summary>
	    public void CreateCSVIndex(string filename)
		{
			mIterator.Iterate();

            // This StreamWriter constructor overwrites an existing file rather than appending to
            // it.
            StreamWriter writer = new StreamWriter(filename);
		    foreach (var key in mParameterToFileNames.Keys)
		    {
                writer.WriteLine(BuildLine(key, mParameterToFileNames[key]));
		    }
		    writer.Close();
		}

	    /// <summary>
	    /// Joins the parameter and its files with commas. For example, "VBAT" with ["Power", "Eps"]
	    /// gives "VBAT,Power,Eps". Values are not quoted, so a comma inside a name would shift the
	    /// columns.
	    /// </summary>
	    private static string BuildLine(string parameter, List<string> filenames)
	    {
	        StringBuilder sb = new StringBuilder();

            sb.Append(parameter + ",");
	        foreach (string filename in filenames)
	        {
	            sb.Append(filename + ",");
	        }

            // Drops the trailing comma. There is always at least one, the comma after the
            // parameter, so the length is never zero here.
            sb.Remove(sb.Length - 1, 1);

	        return sb.ToString();
	    }

	    /// <summary>
	    /// Adds the file under each parameter, creating the list the first time a parameter is
	    /// seen. If a name occurs twice in parameters, the same file name is added twice to its
	    /// list.
	    /// </summary>
	    private static void AddToIndex(IDictionary<string, List<string>> parameterToFileNames, List<string> parameters, string filename)
		{
			foreach (string param in parameters)
			{
                
                if (parameterToFileNames.ContainsKey(param))
				{
					parameterToFileNames[param].Add(filename);
				}
				else
				{
					List<string> fileNames = new List<string>();
					fileNames.Add(filename);
					parameterToFileNames[param] = fileNames;
				}
			}
		}
	}
}
