/*
 * Holds one parameter definition as plain data. Each value lives in a public m-prefixed field, and
 * a matching read/write property implementing IParamDef uses that same field, so a write through
 * either is seen by the other. Nothing is validated; unset strings stay null and ints zero.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace SatmonPageEditor.Project.TDX
{
    /// <summary>
    /// Parameter definition
    /// </summary>
    public class ParamDef : IParamDef
    {
        public int mID;
        public string mMnemonic;
        public string mDescription;
        public string mUnit;
        /// <summary>
        /// Nothing limits this value's range, so negative numbers pass through unchanged.
        /// </summary>
        public int mDecim;
        public string mNature;
        public string mTLMType;
        public string mSubsystem;
        /// <summary>
        /// Each property only assigns its field, so setting the field directly is equivalent.
        /// </summary>
        public int ID
        {
            get { return mID; }
            set { mID = value;}
        }

        public string Mnemonic
        {
            get { return mMnemonic; }
            set { mMnemonic = value; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public string Subsystem
        {
            get { return mSubsystem; }
            set { mSubsystem = value; }
        }

        public string Unit
        {
            get { return mUnit; }
            set { mUnit = value; }
        }

        public int Decim
        {
            get { return mDecim; }
            set { mDecim = value; }
        }

        public string Nature
        {
            get { return mNature; }
            set { mNature = value; }
        }

        public string TLMType
        {
            get { return mTLMType; }
            set { mTLMType = value; }
        }
    }
}
