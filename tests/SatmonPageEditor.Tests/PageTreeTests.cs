/*
 * Builds a small pages folder on disk and runs three builders over the same PageTreeIterator walk,
 * comparing each output with exact expected text. The fixture has an alphanumeric page at the
 * root, a procedure page and a plot page in a subfolder, and a root XML file that is not a page.
 * The last theory checks how each project kind reads a page type from a file's root element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SatmonPageEditor.PageTree;
using SatmonPageEditor.Project;
using SatmonPageEditor.Utils;
using Xunit;
using PT = SatmonPageEditor.PageType.PageType;

namespace SatmonPageEditor.Tests
{
    /// <summary>
    /// Page tree, page index and CSV export over a folder of AND, procedure and plot pages, read
    /// through the project the editor has before any database is configured.
    /// </summary>
    public class PageTreeTests : IDisposable
    {
        private readonly string mTemp = Path.Combine(Path.GetTempPath(), "satmon-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The pages folder inside mTemp; Dispose deletes mTemp, so the CSV written beside the
        /// pages folder goes too.
        /// </summary>
        private readonly string mRoot;
        private readonly IProject mProject;

        public PageTreeTests()
        {
            mRoot = Path.Combine(mTemp, "pages");
            Directory.CreateDirectory(Path.Combine(mRoot, "sub"));
            File.WriteAllText(Path.Combine(mRoot, "and.xml"),
                "<Page type='HA.Satmon.ANDPage' title='AND' cols='80' rows='24'><OutputAlpha row='1' col='1' param='A'/></Page>");
            // Its root is not Page, so every builder must skip it.
            File.WriteAllText(Path.Combine(mRoot, "notes.xml"), "<Notes title='not a page'/>");
            // The first entry has text but no param, so only B counts as a parameter of this page.
            File.WriteAllText(Path.Combine(mRoot, "sub", "proc.xml"),
                "<Page type='HA.Satmon.LeanProcPage' title='Proc'><LeanProcEntry row='0' text='x'/><LeanProcEntry row='1' param='B'/></Page>");
            File.WriteAllText(Path.Combine(mRoot, "sub", "plot.xml"),
                "<Page type='HA.Satmon.GRDPage' title='Plot'><TimePlot><TimePlotLine mnemonic='A'/><TimePlotLine mnemonic='C'/></TimePlot></Page>");
            // First start: no database configured, yet the pages folder must open.
            mProject = ProjectFactory.Instance.CreateProject("");
        }

        public void Dispose()
        {
            Directory.Delete(mTemp, true);
        }

        private PageTreeIterator Iterator()
        {
            // As the editor does: the walk starts at the pages folder's children, not the folder.
            return new PageTreeIterator(new DirNode(mProject, new DirectoryInfo(mRoot)).Children);
        }

        [Fact]
        public void PageTreeHoldsEveryPageWithItsIconAndLeavesOutNonPagesAndMarkedFolders()
        {
            // A folder holding the marker file named in Config must be left out of the tree
            // together with its pages.
            string hidden = Path.Combine(mRoot, "hidden");
            Directory.CreateDirectory(hidden);
            File.WriteAllText(Path.Combine(hidden, Config.Instance.DoNotIncludeInPageTreeFileName), "");
            File.WriteAllText(Path.Combine(hidden, "h.xml"), "<Page type='HA.Satmon.GRDPage' title='Hidden'/>");

            XmlDocument tree = new SatmonPageTreeBuilder(Iterator(), Path.Combine(mRoot, "PageTree.xml")).CreatePageTree();

            // Expected order: the sub folder comes before the root page, and Plot before Proc
            // inside it. Hotlinks are relative to the pages folder and use the platform separator,
            // and the icon follows the page type. notes.xml and the hidden folder do not appear.
            Assert.Equal("<Page type=\"HA.Satmon.DirectoryPage\" title=\"Page Directory\" width=\"240\" height=\"300\">"
                + "<DirNode text=\"sub\">"
                + "<PageNode text=\"Plot\" hotlink=\"" + Path.Combine("sub", "plot.xml") + "\" icon=\"lineplot\" />"
                + "<PageNode text=\"Proc\" hotlink=\"" + Path.Combine("sub", "proc.xml") + "\" icon=\"leanproc\" /></DirNode>"
                + "<PageNode text=\"AND\" hotlink=\"and.xml\" icon=\"alphanumeric\" /></Page>",
                tree.OuterXml);
        }

        [Fact]
        public void PageIndexDefinesTokensOnceAndPagesReferToThem()
        {
            XmlDocument index = new SatmonPageIndexBuilder(Iterator(), Path.Combine(mRoot, "index.xml")).CreatePageIndex();

            // Tokens map an id to text; each Page element refers by id to its uri, its title and a
            // comma list of parameters, and the lookup below rebuilds readable rows from them.
            Dictionary<string, string> tokens = index.SelectNodes("/PageIndex/Token").Cast<XmlElement>()
                .ToDictionary(t => t.GetAttribute("id"), t => t.InnerText);
            List<string> pages = index.SelectNodes("/PageIndex/Page").Cast<XmlElement>()
                .Select(p => tokens[p.GetAttribute("uri")] + "|" + tokens[p.GetAttribute("title")] + "|"
                    + string.Join(",", p.InnerText.Split(',').Select(id => tokens[id])))
                .ToList();

            // Index uris use forward slashes on every platform, unlike the tree's hotlinks.
            Assert.Equal(new[] { "sub/plot.xml|Plot|A,C", "sub/proc.xml|Proc|B", "and.xml|AND|A" }, pages);
            // 9 = 3 uris + 3 titles + 3 distinct parameters; A is used by two pages but is defined
            // once.
            Assert.Equal(9, tokens.Count);
        }

        [Fact]
        public void CsvExportListsEachParameterWithItsPages()
        {
            string csv = Path.Combine(mTemp, "index.csv");
            new CSVPageIndexBuilder(Iterator()).CreateCSVIndex(csv);

            // One line per parameter, followed by the extension-less names of the pages that use
            // it, in the same order as the tree: A appears on the plot page and the AND page.
            Assert.Equal(new[] { "A,plot,and", "B,proc", "C,plot" }, File.ReadAllLines(csv));
        }

        /// <summary>
        /// Project classes are loaded by full type name. The Default project reads the Page type
        /// attribute but rates the other GRDPage type string as Other, which the EPS project maps
        /// to Lineplot. The TDX and Columbus projects read PageType from a PageDef root. A Page
        /// without a type, or a non-page root, gives None.
        /// </summary>
        [Theory]
        [InlineData("Default", "<Page type='HA.Satmon.ANDPage'/>", "Alphanumeric")]
        [InlineData("EPS", "<Page type='HA.ORSF.GRDPage'/>", "Lineplot")]
        [InlineData("TDX", "<PageDef PageType='lineplot'/>", "Lineplot")]
        [InlineData("Columbus", "<PageDef PageType='lineplot'/>", "Lineplot")]
        [InlineData("Default", "<Page type='HA.ORSF.GRDPage'/>", "Other")]
        [InlineData("Default", "<Page title='no type'/>", "None")]
        [InlineData("Default", "<Notes/>", "None")]
        public void PageTypeComesFromTheRootElement(string kind, string xml, string expected)
        {
            string path = Path.Combine(mTemp, "page.xml");
            File.WriteAllText(path, xml);
            IProject project = ProjectPluginLoader.Instance.CreateProject("SatmonPageEditor.Project." + kind + ".Project");

            Assert.Equal(Enum.Parse<PT>(expected), project.GetPageType(path));
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            // GetXmlInfo with a null second argument must return the root element's name as a full
            // XmlDocument load sees it.
            Assert.Equal(doc.DocumentElement.Name, XmlUtils.GetXmlInfo(path, null));
        }
    }
}
