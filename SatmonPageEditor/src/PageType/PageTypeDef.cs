using System;
using SatmonPageEditor;

namespace SatmonPageEditor.PageType
{
    /// <summary>
    /// class represent page type definition
    /// </summary>
    public class PageTypeDef
    {
        #region Attributes
        /// <summary>
        /// Values are set only in the constructor and exposed read-only, so a definition never
        /// changes after creation.
        /// </summary>
        PageType mType; //< page type identifier
        string mTypeString; //< visible page type string description
        string mIcon; //< icon name for visible page type 
        #endregion

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="type">page type identifier</param>
        /// <param name="typeString">visible page type string description</param>
        /// <param name="icon">icon name for visible page type</param>
        public PageTypeDef(PageType type, string typeString, string icon)
        {
            mType = type;
            mTypeString = typeString;
            mIcon = icon;
        }

        /// <summary>
        /// Attribute returns page type identifier
        /// </summary>
        public PageType Type
        {
            get
            {
                return mType;
            }
        }

        /// <summary>
        /// Attribute returns visible page type string description
        /// </summary>
        public string TypeString
        {
            get
            {
                return mTypeString;
            }
        }

        /// <summary>
        /// Attribute return icon name for visible page type 
        /// </summary>
        public string Icon
        {
            get
            {
                return mIcon;
            }
        }
    }
}
