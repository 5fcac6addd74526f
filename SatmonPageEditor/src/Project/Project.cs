/*
 * Provides the shared base for parameter databases, a loader that finds project types by
 * reflection, and the base project that opens page files. A database keeps its definitions in a
 * sorted dictionary keyed by upper-case mnemonic. Subclasses fill it through SetParamDefs and look
 * it up through the protected GetParamDef. The tree helpers build a WPF TreeView of directory
 * nodes tagged with DirNodeMarker and parameter nodes tagged with their mnemonic. ProjectBase
 * reads a page file, works out its page type from the root element and one attribute, and builds
 * the matching page model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using SatmonPageEditor.Models;
using SatmonPageEditor.PageType;
using SatmonPageEditor.Utils;
using SatmonPageEditor.Views.PageTree;

namespace SatmonPageEditor.Project
{
    public abstract class DatabaseBase : IDatabase
    {
        public System.Collections.Generic.IDictionary<string, IParamDef> ParamDefs {
            get {
                return mParamDefs;
            }
        }

        /// <summary>
        /// Keys are upper-case mnemonics, so ordering and every lookup in this class ignore case.
        /// The ParamDefs property hands out this same object, and SetParamDefs replaces it with a
        /// new dictionary rather than changing it, so a reference taken earlier keeps the old
        /// definitions.
        /// </summary>
        protected SortedDictionary<string, IParamDef> mParamDefs = new SortedDictionary<string, IParamDef>();

        #region IDatabase Members

        public DatabaseBase() {
        }

        /// <summary>
        /// Both conversions are the identity here; a subclass overrides them as a pair so that
        /// display names and stored mnemonics map back to each other.
        /// </summary>
        public virtual string GetDisplayMnemonic(string mnemonic) {
            return mnemonic;
        }

        public virtual string GetMnemonic(string displayMnemonic) {
            return displayMnemonic;
        }

        public abstract void Load(Stream database, string filename);

        /// <summary>
        /// Rebuilds the whole tree: a fixed Text node first, then one directory per two-character
        /// prefix of the display mnemonic. For example, ABC123 goes under AB, a one-character X
        /// goes under a directory named X, and an empty mnemonic goes under a directory with an
        /// empty header.
        /// </summary>
        public virtual void CreateDirNodes(IDictionary<string, IParamDef> paramDefs, TreeView parameterTree, bool expand) {
            parameterTree.Items.Clear();

            // Insert a node for parameters which are just text (i.e. are not present in the database.)
            var textTreeViewItem = new TreeViewItem();
            textTreeViewItem.Header = "Text";
            textTreeViewItem.Tag = "Text";
            // Directory nodes carry DirNodeMarker as their tag, while this node and parameter
            // nodes carry strings.
            parameterTree.Items.Add(textTreeViewItem);

            foreach (var paramDef in paramDefs.Values) {
                string mnemonic = GetDisplayMnemonic(paramDef.Mnemonic);
                string dirName = mnemonic.Length > 1 ? mnemonic.Substring(0, 2) : mnemonic;

                // AddDirNode reuses an existing top-level node with the same header, so parameters
                // sharing a prefix collect under one directory.
                TreeViewItem dirNode = AddDirNode(parameterTree.Items, dirName, expand);
                AddParameterNode(dirNode, paramDef.Mnemonic);
            }
        }

        public abstract Utils.Tuple<IParamDef, bool> GetParamDef(String mnemonic);

        #endregion

        /// <summary>
        /// Replaces the definitions with the given ones, keyed by upper-case mnemonic. All of them
        /// are read before anything is replaced, so a repeated mnemonic (ignoring case) throws and
        /// leaves the previous definitions in place.
        /// </summary>
        protected void SetParamDefs<T>(IEnumerable<T> paramDefs) where T : IParamDef {
            var sortedParamDefs = new SortedDictionary<string, IParamDef>();
            foreach (T paramDef in paramDefs) {
                // ToUpper uses the current culture; every lookup in this class upper-cases its
                // query the same way, so keys and queries match.
                sortedParamDefs.Add(paramDef.Mnemonic.ToUpper(), paramDef);
            }
            mParamDefs = sortedParamDefs;
        }

        /// <summary>
        /// The lookup ignores case; an unknown mnemonic gives the kind's empty definition and false.
        /// </summary>
        protected Utils.Tuple<IParamDef, bool> GetParamDef(string mnemonic, IParamDef emptyParamDef) {
            IParamDef paramDef;
            if (mParamDefs.TryGetValue(mnemonic.ToUpper(), out paramDef)) {
                return Utils.Tuple.Create(paramDef, true);
            }

            return Utils.Tuple.Create(emptyParamDef, false);
        }

        /// <summary>
        /// Walks the path from the top-level items, reusing the first node whose header equals each
        /// segment exactly (case-sensitive) and creating any missing one as an expandable directory
        /// node. It returns the node for the last segment. For path {Power, Battery}, an existing
        /// Power node gets a Battery child only if it has none; otherwise that child is returned.
        /// </summary>
        protected TreeViewItem AddNodePath(ItemCollection items, string[] path, bool expand) {
            if (path == null || path.Length == 0)
                return null;

            foreach (TreeViewItem treeViewItem in items) {
                // Headers are compared as text, so a path whose first segment is Text resolves to
                // the fixed Text node.
                if (treeViewItem.Header.ToString() == path[0]) {
                    if (path.Length == 1)
                        return treeViewItem;

                    return AddNodePath(treeViewItem, path, 1, expand);
                }
            }

            var newTreeViewItem = new TreeViewItem();
            newTreeViewItem.Header = path[0];
            newTreeViewItem.Tag = DirNodeMarker.Instance;
            newTreeViewItem.IsExpanded = expand;

            items.Add(newTreeViewItem);

            if (path.Length == 1)
                return newTreeViewItem;

            return AddNodePath(newTreeViewItem, path, 1, expand);
        }

        /// <summary>
        /// Recursive step: path[index] is matched among the children of parent, and recursion
        /// continues while segments remain after index.
        /// </summary>
        private TreeViewItem AddNodePath(TreeViewItem parent, string[] path, int index, bool expanded) {
            TreeViewItem newTreeViewItem;

            foreach (TreeViewItem treeViewItem in parent.Items) {
                if (treeViewItem.Header.ToString() == path[index]) {
                    if (path.Length > index + 1)
                        return AddNodePath(treeViewItem, path, index + 1, expanded);

                    return treeViewItem;
                }
            }

            newTreeViewItem = new TreeViewItem();
            newTreeViewItem.Header = path[index];
            newTreeViewItem.Tag = DirNodeMarker.Instance;
            newTreeViewItem.IsExpanded = expanded;

            parent.Items.Add(newTreeViewItem);

            if (path.Length > index + 1)
                return AddNodePath(newTreeViewItem, path, index + 1, expanded);

            return newTreeViewItem;
        }

        /// <summary>
        /// Searches only the given level, not deeper, and returns the first node with a matching
        /// header, which may be the Text node.
        /// </summary>
        protected TreeViewItem AddDirNode(ItemCollection items, string dirName, bool expand) {
            foreach (TreeViewItem treeViewItem in items) {
                if (treeViewItem.Header.ToString() == dirName) {
                    return treeViewItem;
                }
            }

            var newTreeViewItem = new TreeViewItem();
            newTreeViewItem.Header = dirName;
            newTreeViewItem.Tag = DirNodeMarker.Instance;
            newTreeViewItem.IsExpanded = expand;

            items.Add(newTreeViewItem);

            return newTreeViewItem;
        }

        protected void AddParameterNode(TreeViewItem dirNode, string mnemonic) {
            TreeViewItem item = new TreeViewItem();
            // The header is shortened display text, but the tag keeps the full mnemonic, so code
            // reading the tag gets the real key.
            item.Header = GetParameterDisplayStringForTree(mnemonic);
            item.Tag = mnemonic;

            dirNode.Items.Add(item);
        }

        /// <summary>
        /// Shortens a dotted mnemonic to its last part unless a colon appears after its first
        /// character, then appends the description if the database knows the mnemonic. For example,
        /// SYS.PWR.VBAT with description Battery voltage shows as VBAT - Battery voltage. A:B.C
        /// stays whole because its colon is at index 1, while :B.C has its colon at index 0 and
        /// becomes C.
        /// </summary>
        public string GetParameterDisplayStringForTree(string mnemonic) {
            int pos = mnemonic.LastIndexOf(':');
            string[] mnemParts = mnemonic.Split('.');

            string mnem;
            if (pos < 1 && mnemParts.Length > 1) {
                mnem = mnemParts[mnemParts.Length - 1];
            } else {
                mnem = mnemonic;
            }

            // If this item has a definition add it to the parameter name for display
            if (mParamDefs.ContainsKey(mnemonic.ToUpper())) {
                mnem = mnem + " - " + mParamDefs[mnemonic.ToUpper()].Description;
            }

            return mnem;
        }

        /// <summary>
        /// Case-insensitive substring test; an empty filter matches every name.
        /// </summary>
        public virtual bool FilterParameterName(string parameterName, string filter) {
            return parameterName.ToLower().Contains(filter.ToLower());
        }

        /// <summary>
        /// With the bracket option on, V becomes [V]; an empty unit is never bracketed.
        /// </summary>
        public string GetDisplayUnit(string unit) {
            if (Config.Instance.SurroundUnitWithBrackets && unit != string.Empty) {
                return "[" + unit + "]";
            }

            return unit;
        }
    }

    public class ProjectPluginLoader
    {
        #region Singleton

        /// <summary>
        /// Created on first access to Instance, without locking.
        /// </summary>
        private static ProjectPluginLoader mProjectPluginLoader;

        public static ProjectPluginLoader Instance {
            get {
                if (mProjectPluginLoader == null) {
                    mProjectPluginLoader = new ProjectPluginLoader();
                }
                return mProjectPluginLoader;
            }
        }

        #endregion

        /// <summary>
        /// Keys are lower-case full type names, such as satmonpageeditor.project.scos.project.
        /// </summary>
        private Dictionary<string, Type> mTypesByName = new Dictionary<string, Type>();
        private Dictionary<Type, IProject> mInstancesByType = new Dictionary<Type, IProject>();

        /// <summary>
        /// Only the assemblies already loaded into the current domain when Instance is first read
        /// are scanned; assemblies loaded afterwards are not seen.
        /// </summary>
        private ProjectPluginLoader() {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            for (int i = 0; i < assemblies.Length; i++) {
                // Check if the assembly is a plugin
                this.EnumerateProjectTypes(assemblies[i]);
            }
        }

        /// <summary>
        /// The name is trimmed and lower-cased before lookup, so "
        /// SatmonPageEditor.Project.MSG.Project " finds the MSG project. An unknown name gives
        /// null. Unless an instance is cached for the type, each call creates a new one.
        /// </summary>
        public IProject CreateProject(string name) {
            name = name.Trim().ToLower();
            if (mTypesByName.ContainsKey(name)) {
                Type type = mTypesByName[name];
                if (mInstancesByType.ContainsKey(type)) {
                    return mInstancesByType[type];
                } else {
                    return (IProject)Activator.CreateInstance(type);
                }
            }

            return null;
        }

        /// <summary>
        /// Every type assignable to IProject is registered, including the interface and abstract
        /// classes. Two types whose full names differ only in case make Add throw. Types that
        /// cannot be loaded are skipped.
        /// </summary>
        private void EnumerateProjectTypes(Assembly assembly) {
            Type[] types;
            try {
                types = assembly.GetTypes();
            } catch (ReflectionTypeLoadException ex) {
                // ex.Types holds null for each type that failed to load, which is why the loop
                // checks for null.
                types = ex.Types;
            }
            for (int i = 0; i < types.Length; i++) {
                Type type = types[i];
                if (type != null && typeof(IProject).IsAssignableFrom(type)) {
                    mTypesByName.Add(type.FullName.ToLower(), type);
                }
            }
        }
    }

    public class ProjectBase : IProject
    {
        public delegate PageType.PageType GetPageTypeDelegate(string type);

        /// <summary>
        /// Each subclass sets this in its constructor to its own database singleton.
        /// </summary>
        protected IDatabase mDatabase;

        public IDatabase Database {
            get {
                return mDatabase;
            }
        }

        /// <summary>
        /// First loads the file with the encoding the XML itself declares. If that fails for any
        /// reason, the file is reread as ISO-8859-1, and a second failure propagates to the caller.
        /// The type is then found by reading the file again, and a type with no model below gives
        /// null.
        /// </summary>
        public virtual PageBase LoadPage(Uri uri) {
            XmlDocument doc = new XmlDocument();

            try {
                doc.Load(uri.LocalPath);
            } catch (Exception) {
                using (TextReader reader = new StreamReader(uri.LocalPath, Encoding.GetEncoding("ISO-8859-1"))) {
                    doc.Load(reader);
                }
            }

            PageType.PageType type = GetPageType(uri);

            return LoadPage(doc, type, uri);
        }

        /// <summary>
        /// Each model is initialised with the shared configuration before it receives the document
        /// and its source location. None, and any type not listed, falls through to null.
        /// </summary>
        protected PageBase LoadPage(XmlDocument doc, PageType.PageType type, Uri uri) {
            switch (type) {
                case (PageType.PageType.Alphanumeric): {
                        var newAlphan = new Models.Alphanumeric.Page();
                        newAlphan.Init(Config.Instance);
                        newAlphan.SetSourceDoc(doc, uri);
                        return newAlphan;
                    }
                case (PageType.PageType.Procedure): {
                        var newProcedure = new Models.Procedure.Page();
                        newProcedure.Init(Config.Instance);
                        newProcedure.SetSourceDoc(doc, uri);
                        return newProcedure;
                    }
                case (PageType.PageType.Lineplot): {
                        var newLinePlot = new Models.Plot.Page();
                        newLinePlot.Init(Config.Instance);
                        newLinePlot.SetSourceDoc(doc, uri);
                        return newLinePlot;
                    }
                case (PageType.PageType.PageTree): {
                        var newPageTree = new Models.PageTree.PageTree();
                        newPageTree.Init(Config.Instance);
                        newPageTree.SetSourceDoc(doc, uri);
                        return newPageTree;
                    }
            }

            return null;
        }

        /// <summary>
        /// Find the page type based on the page XML file. 
        /// </summary>
        public virtual PageType.PageType GetPageType(string path) {
            return GetPageType(path, PageTypes.Instance.GetPageType);
        }

        protected PageType.PageType GetPageType(Uri sourceUri) {
            return GetPageType(sourceUri.LocalPath);
        }

        /// <summary>
        /// Only the root element name and its attributes are read. A Page root uses its type
        /// attribute and a PageDef root uses its PageType attribute, and the delegate maps that
        /// text to a page type. The public overload passes PageTypes.Instance.GetPageType. An
        /// unreadable file, any other root name or a missing attribute gives None.
        /// </summary>
        protected PageType.PageType GetPageType(string path, GetPageTypeDelegate getPageType) {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            string xmlElementName;

            try {
                xmlElementName = XmlUtils.GetXmlInfo(path, attributes);
            } catch (Exception) {
                // Can't read file, meaning cant determine type, just assume not page type file
                return PageType.PageType.None;
            }

            switch (xmlElementName) {
                case ("Page"): {
                        // Some files may be missing the type attribute, check
                        // that it exists before trying to get the PageType.
                        if (attributes.ContainsKey("type")) {
                            return getPageType(attributes["type"]);
                        }

                        return PageType.PageType.None;
                    }
                case ("PageDef"): {
                        if (attributes.ContainsKey("PageType")) {
                            return getPageType(attributes["PageType"]);
                        }

                        return PageType.PageType.None;
                    }
                default: {
                        return PageType.PageType.None;
                    }   
            }
        }
    }
}
