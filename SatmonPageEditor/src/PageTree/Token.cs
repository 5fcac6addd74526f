using System.Xml;

namespace SatmonPageEditor.PageTree
{
	/// <summary>
	/// A string in the page index, written once and referred to by its ID from the pages.
	/// </summary>
	public class Token
	{
		private readonly int mID;
		private readonly string mText;

		public Token(int id, string text)
		{
			mID = id;
			mText = text;
		}

		public int ID
		{
			get { return mID; }
		}

		/// <summary>
		/// Appends &lt;Token id="1A"&gt;text&lt;/Token&gt;; the ID is written in hexadecimal, as the pages
		/// refer to it.
		/// </summary>
		public void Save(XmlDocument doc, XmlElement elem)
		{
			XmlElement token = doc.CreateElement("Token");
			token.SetAttribute("id", mID.ToString("X"));
			token.InnerText = mText;
			elem.AppendChild(token);
		}
	}
}
