/*
 * Builds an XML page index: a PageIndex root with token definitions followed by Page entries that
 * refer to tokens by ID. It is driven by a PageTreeIterator's file events. Each page of a listed
 * type gets a uri token (its path relative to the root directory, with forward slashes), a title
 * token, and tokens for the parameters found in it. Parameter tokens are shared across pages by
 * name. mCount hands out token IDs in creation order, so IDs are unique within one build.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using SatmonPageEditor.Utils;
using SatmonPageEditor.PageType;

namespace SatmonPageEditor.PageTree
{
	public class SatmonPageIndexBuilder
	{
		private readonly PageTreeIterator mIterator;
	    /// <summary>
	    /// This is the directory that contains the given path, not the path itself; for example,
	    /// "C:\p\proj.xml" gives "C:\p".
	    /// </summary>
	    private readonly string mRootDirectory;

        /// <summary>
        /// The next token ID, incremented each time any token is created.
        /// </summary>
        private int mCount;
		private readonly XmlDocument mDocument = new XmlDocument();

        private readonly List<Token> mTokens = new List<Token>();
        /// <summary>
        /// Maps each parameter name to its single token, so every page that uses the name refers to
        /// the same ID.
        /// </summary>
        private readonly Dictionary<string, Token> mParameterNameToParameterTokenDic = new Dictionary<string, Token>();
        private readonly List<Page> mPages = new List<Page>();

		public SatmonPageIndexBuilder(PageTreeIterator iterator, string path)
		{
			mIterator = iterator;
			mIterator.OnFileNode += mIterator_OnFileNode;
			mRootDirectory = Path.GetDirectoryName(path);
		}

        

		private void mIterator_OnFileNode(object sender, PageTreeIteratorEventArgs args)
		{
			FileNode fileNode = (FileNode)args.Node;
			AddPageNode(fileNode);
		}

		/// <summary>
		/// Call this once per builder. The document and token lists are fields, and a second call
		/// would add a second root element, which XmlDocument rejects.
		/// </summary>
		public XmlDocument CreatePageIndex()
		{
			XmlElement root = mDocument.CreateElement("PageIndex");
			mDocument.AppendChild(root);

			// The walk fills mTokens and mPages through the file handler; nothing is written to
			// the document during it.
			mIterator.Iterate();

            //save tokens first, in order to define them before pages are defined
		    foreach (Token token in mTokens)
		    {
                token.Save(mDocument, mDocument.DocumentElement);
		    }

            //save pages
		    foreach (Page page in mPages)
		    {
		        page.Save(mDocument, mDocument.DocumentElement);
		    }
			
			return mDocument;
		}


        /// <summary>
        /// Files of any other type get no entry. The uri and title tokens are created before the
        /// page is parsed, so a page that fails to parse still appears, with an empty parameter
        /// list. Orbit and Other pages have no parameter extraction and always get an empty list.
        /// </summary>
        private void AddPageNode(FileNode fileNode)
        {
            if (fileNode.Type == PageType.PageType.Alphanumeric
                || fileNode.Type == PageType.PageType.Lineplot
                || fileNode.Type == PageType.PageType.Orbit
                || fileNode.Type == PageType.PageType.Other
                || fileNode.Type == PageType.PageType.Procedure
                || fileNode.Type == PageType.PageType.Synoptic)
            {
                var relativeDir = PathUtils.RelativePath(mRootDirectory, fileNode.FullName);
                // Backslashes become forward slashes; for example, "sub\a.xml" is stored as
                // "sub/a.xml".
                Token uri = new Token(mCount++, relativeDir.Replace('\\', '/'));
                mTokens.Add(uri);

                Token title = new Token(mCount++, GetTitle(fileNode.FullName));
                mTokens.Add(title);

                var parameters = new List<Token>();
                // Any load or indexing failure leaves parameters as the empty list created above.
                try
                {
	                switch (fileNode.Type)
	                {
		                case PageType.PageType.Alphanumeric:
			                XmlDocument alphanumericDoc = new XmlDocument();
			                alphanumericDoc.Load(fileNode.FullName);
			                var fromAndPage = IndexUtils.IndexAndPage(alphanumericDoc, fileNode.FullName);
			                parameters = AddParameters(fromAndPage);
			                break;
		                case PageType.PageType.Procedure:
			                XmlDocument procDoc = new XmlDocument();
			                procDoc.Load(fileNode.FullName);
			                var fromProc = IndexUtils.IndexProcPage(procDoc, fileNode.FullName);
			                parameters = AddParameters(fromProc);
			                break;
		                case PageType.PageType.Lineplot:
			                XmlDocument grdDoc = new XmlDocument();
			                grdDoc.Load(fileNode.FullName);
			                var fromGrdPage = IndexUtils.IndexGrdPage(grdDoc, fileNode.FullName);
			                parameters = AddParameters(fromGrdPage);
			                break;
		                case PageType.PageType.Synoptic:
			                XmlDocument synDoc = new XmlDocument();
			                synDoc.Load(fileNode.FullName);
			                var fromSynPage = IndexUtils.IndexSynopticsPage(synDoc, fileNode.FullName);
			                parameters = AddParameters(fromSynPage);
			                break;
	                }
                }
                catch (Exception)
                {
                }

                // The uri token is passed as both uri and data source, so Save writes the same ID
                // for both.
                Page page = new Page(title, uri, uri, parameters);

                mPages.Add(page);
            }
        }

        /// <summary>
        /// Returns the tokens for one page, creating tokens only for names not seen before. For
        /// example, the first page has uri 0 and title 1, and its "X" and "Y" become 2 and 3. A
        /// second page has uri 4 and title 5, reuses 3 for "Y", and creates 6 for "Z".
        /// </summary>
        private List<Token> AddParameters(List<string> parameters)
        {
            List<Token> paramTokens = new List<Token>();
            foreach (string parameter in parameters)
            {
                if (mParameterNameToParameterTokenDic.ContainsKey(parameter))
                {
                    Token token = mParameterNameToParameterTokenDic[parameter];
                    paramTokens.Add(token);
                }
                else
                {
                    Token newToken = new Token(mCount++, parameter);
                    mParameterNameToParameterTokenDic.Add(parameter, newToken);
                    paramTokens.Add(newToken);
                    mTokens.Add(newToken);
                }
            }

            return paramTokens;
        }

        /// <summary>
        /// Takes the title from the attributes that XmlUtils.GetXmlInfo returns. It uses "title"
        /// for a Page root and "Title" for a PageDef root, and otherwise falls back to the full
        /// file path.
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
