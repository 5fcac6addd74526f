/*
 * Holds one page-index entry as tokens for title, uri, data source and parameters, and writes it
 * as a Page element that refers to the tokens by their IDs in hexadecimal.
 */
using System.Linq;
using System.Xml;
using System.Collections.Generic;

namespace SatmonPageEditor.PageTree
{
	public class Page
	{
		private readonly Token mTitle;
		private readonly Token mUri;
		private readonly Token mDataSource;
        private readonly List<Token> mParameters;

		public Page(Token title, Token uri, Token dataSource, List<Token> parameters)
		{
			mTitle = title;
			mUri = uri;
			mDataSource = dataSource;
		    mParameters = parameters;
		}

		public Token Title
		{
			get { return mTitle; }
		}

		public Token Uri
		{
			get { return mUri; }
		}

		public Token DataSource
		{
			get { return mDataSource; }
		}

	    public List<Token> Parameters
	    {
	        get { return mParameters; }
	    }

	    /// <summary>
	    /// IDs are written as uppercase hex, so ID 26 becomes "1A". The Mnemonics child is appended
	    /// only when there are parameters. Without parameters, the dataSource attribute set on it
	    /// never reaches the document.
	    /// </summary>
	    public void Save(XmlDocument doc, XmlElement elem)
		{
			XmlElement page = doc.CreateElement("Page");
			page.SetAttribute("title", mTitle.ID.ToString("X"));
			page.SetAttribute("uri", mUri.ID.ToString("X"));
			elem.AppendChild(page);

            XmlElement mnemonics = doc.CreateElement("Mnemonics");
            mnemonics.SetAttribute("dataSource", mDataSource.ID.ToString("X"));
            
            string mnemonicSources = string.Empty;
            if (mParameters != null && mParameters.Count > 0)
            {
                // Joins the parameter IDs with commas; for example, IDs 3 and 10 give "3,A". The
                // Count check above matters because Aggregate throws on an empty sequence.
                mnemonicSources = mParameters.Select(x=> x.ID.ToString("X")).Aggregate((x,y)=> x + "," + y);
                mnemonics.InnerText = mnemonicSources;

                page.AppendChild(mnemonics);
            }
		}
	}
}
