using System;
using System.Collections.Generic;

namespace SatmonPageEditor.PageType
{
    /// <summary>
    /// Registry of the known page type definitions, looked up by the type string a page file
    /// carries in its root element.
    /// </summary>
    public class PageTypes
    {
        #region Singleton

        private static PageTypes mPageTypes;

        /// <summary>
        /// Lazily created without locking, so it assumes single-threaded first use.
        /// </summary>
        public static PageTypes Instance
        {
            get
            {
                if (mPageTypes == null)
                {
                    mPageTypes = new PageTypes();
                }
                return mPageTypes;
            }
        }

        #endregion

        private readonly Dictionary<string, PageTypeDef> mPageTypeDefs = new Dictionary<string, PageTypeDef>();

        private PageTypes()
        {
            Add(new PageTypeDef(PageType.Alphanumeric, "HA.Satmon.ANDPage", "alphanumeric"));
            Add(new PageTypeDef(PageType.Procedure, "HA.Satmon.LeanProcPage", "leanproc"));
            Add(new PageTypeDef(PageType.Lineplot, "HA.Satmon.GRDPage", "lineplot"));
            Add(new PageTypeDef(PageType.Synoptic, "HA.Satmon.SynopticPage", "synoptic"));
            Add(new PageTypeDef(PageType.Orbit, "HA.Satmon.OrbitPage", "orbit"));
            Add(new PageTypeDef(PageType.PageTree, "HA.Satmon.DirectoryPage", "page"));
        }

        private void Add(PageTypeDef pageTypeDef)
        {
            mPageTypeDefs.Add(pageTypeDef.TypeString, pageTypeDef);
        }

        /// <summary>
        /// The match is exact and case-sensitive; a string that is not registered gives Other.
        /// </summary>
        public PageType GetPageType(string typeString)
        {
            PageTypeDef pageTypeDef;
            if (mPageTypeDefs.TryGetValue(typeString, out pageTypeDef))
            {
                return pageTypeDef.Type;
            }

            return PageType.Other;
        }
    }
}
