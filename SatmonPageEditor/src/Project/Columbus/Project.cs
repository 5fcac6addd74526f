using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;
using System.Reflection;
using SatmonPageEditor.PageType;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Models;

namespace SatmonPageEditor.Project.Columbus
{
	/// <summary>
	/// A Project specific for Columbus
	/// </summary>
	public  class Project : ProjectBase
	{
        public Project()
        {
           mDatabase = Columbus.Database.Instance;
        }

        public override PageType.PageType GetPageType(string path)
        {
            // The shared lookup gets a resolver that maps the Satmon 1.4 plot type to Lineplot.
            return GetPageType(path, GetPageTypeImpl);
        }

        private static PageType.PageType GetPageTypeImpl(string type)
        {
            // A Satmon 1.4 "lineplot" type maps to the generic Lineplot type.
            if (IsSatmon14PlotPage(type))
                return PageType.PageType.Lineplot;

            return PageType.PageTypes.Instance.GetPageType(type);
        }

        private static bool IsSatmon14PlotPage(string type)
        {
            if (type == "lineplot")
                return true;

            return false;
        }

		public override PageBase LoadPage(Uri uri)
        {
            var localPath = uri.LocalPath;
            var fileInfo = new Dictionary<string, string>();

            // Converts only when the root element is "PageDef" and PageType is "lineplot".
            if (XmlUtils.GetXmlInfo(localPath, fileInfo) == "PageDef" &&
                fileInfo.ContainsKey("PageType") &&
                IsSatmon14PlotPage(fileInfo["PageType"]))
            {
                MessageBox.Show(
                    "The format of the page will be changed from " +
                    "Satmon 1.4 to the new Satmon 2 generic page format when the page is saved",
                    "Satmon Page Editor", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                
				var doc = new XmlDocument();
                doc.Load(uri.LocalPath);

                // The stylesheet output replaces the document. A file without a processing
                // instruction is loaded unchanged.
                doc = ProcessStyleSheet(doc, uri);

                return LoadPage(doc, PageType.PageType.Lineplot, uri);
            }

            return base.LoadPage(uri);
        }

        public XmlDocument ProcessStyleSheet(XmlDocument doc, Uri uri)
        {
            // Only the first processing instruction is used. It is assumed to be the stylesheet
            // reference, with href in single or double quotes.
            XmlNode styleNode = doc.SelectSingleNode("processing-instruction()");
            if (styleNode != null) 
            {
                XslCompiledTransform xt=new XslCompiledTransform();

                string styledata=((XmlProcessingInstruction)styleNode).Data;
                string xslurl = styledata.Substring(styledata.IndexOf("href") + 4);
                xslurl = xslurl.Substring(xslurl.IndexOfAny("'\"".ToCharArray()) + 1);
                xslurl = xslurl.Substring(0, xslurl.IndexOfAny("'\"".ToCharArray()));

			
                // assembly's directory and string after the last dir char is the xsl url
                string url = string.Empty;
                // Only the file name of the href is kept, and it is resolved next to the
                // executing assembly, with or without a directory part.
                int i = xslurl.LastIndexOfAny("\\/".ToCharArray());
                url = Path.Combine(Path.GetDirectoryName(
                    Assembly.GetExecutingAssembly().Location), xslurl.Substring(i + 1));

                // Load the stylesheet.
                try 
                {xt.Load(url);}
                catch (Exception) 
                {
                    // The original exception is discarded, and only the URL is reported.
                    throw new Exception("Could not load stylesheet "+url);
                }

			
                // Create an XsltArgumentList.
			
                XsltArgumentList xslArg = new XsltArgumentList();

                // Create an instance of the extension object and add it to
                // the argument list.
                XSLTfuncs extensionObject = new XSLTfuncs();
                // The stylesheet can call XSLTfuncs methods through this namespace URI.
                xslArg.AddExtensionObject("urn:satmonExt", extensionObject);
                // Transform the file.
                MemoryStream stream=new MemoryStream();
                try 
                {
                    // The file is re-read from disk for the transform, so the earlier loaded doc
                    // serves only to find the stylesheet.
                    XPathDocument xPathDoc = new XPathDocument(uri.LocalPath);
                    xt.Transform(xPathDoc,xslArg,stream);
                }
                catch (Exception) 
                {
                    throw new Exception("Could not transform document "+
                        uri.LocalPath+" using stylesheet "+url);
                }
                // The stream is rewound so the document reloads the transform output from the
                // start.
                stream.Position=0;
                doc.Load(stream);
                return doc;
            }
            return doc;
        }
	}
}
