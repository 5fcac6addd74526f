/*
 * Sets up a project on the EPS database singleton that recognises OSE real-time graph pages and
 * converts them on load. GetPageType and LoadPage both test the type string against
 * HA.ORSF.GRDPage, and a match is treated as Lineplot. Any other page goes to the shared PageTypes
 * lookup or to the base loader. Conversion happens only in memory, and the message box warns that
 * the file changes format when saved.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SatmonPageEditor.PageType;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Models;
using System.Xml;

namespace SatmonPageEditor.Project.EPS
{
	/// <summary>
	/// An Eps specific Project is based on a Lis database
	/// </summary>
	public  class Project : ProjectBase
	{

        public Project()
        {
           mDatabase = EPS.Database.Instance;
        }

        public override PageType.PageType GetPageType(string path)
        {
            return GetPageType(path, GetPageTypeImpl);
        }

        private static PageType.PageType GetPageTypeImpl(string type)
        {
            if (IsOrsfGrdPage(type))
                return PageType.PageType.Lineplot;

            return PageType.PageTypes.Instance.GetPageType(type);
        }

        private static bool IsOrsfGrdPage(string type)
        {
            if (type == "HA.ORSF.GRDPage")
                return true;

            return false;
        }

        public override PageBase LoadPage(Uri uri)
        {
            var localPath = uri.LocalPath;
            var fileInfo = new Dictionary<string, string>();

            // Only a file whose GetXmlInfo result is "Page" and whose type entry matches takes the
            // conversion path. The ContainsKey check keeps the indexer from throwing when fileInfo
            // has no type entry.
            if (XmlUtils.GetXmlInfo(localPath, fileInfo) == "Page" &&
                fileInfo.ContainsKey("type") &&
                IsOrsfGrdPage(fileInfo["type"]))
            {
                MessageBox.Show(
                    "The format of the page will be changed from " +
                    "OSE Real Time to the new Satmon generic page format when the page is saved",
                    "Satmon Page Editor", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                var doc = new XmlDocument();
                doc.Load(uri.LocalPath);

#pragma warning disable 618
                return LoadPage(GRDPageConverter.Convert(doc), PageType.PageType.Lineplot, uri);
#pragma warning restore 618
            }

            return base.LoadPage(uri);
        }
	}

}
