/*
 * Ties the MSG project to the MSG database singleton and defines the immutable parameter
 * definition it uses, which carries a long description as well as mnemonic, description and unit.
 */
using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Project.MSG
{
    public class Project : ProjectBase
    {
        public Project()
        {
            this.mDatabase = MSG.Database.Instance;
        }
    }

    public struct ParamDef : IParamDef
    {
        public ParamDef(string mnemonic, string description, string longDescription, 
                        string unit)
        {
            mMnemonic = mnemonic;
            
            // A null description or unit becomes an empty string, so readers of Description and
            // Unit never get null; the mnemonic and long description are stored exactly as given.
            mDescription = (description != null) ? description : string.Empty;
            mLongDescription = longDescription;
            mUnit = (unit != null) ? unit : string.Empty;
        }

        public string Mnemonic { 
            get { 
                return mMnemonic; 
            } 
        }

        public string Description {
            get {
                return mDescription;
            }
        }

        public string LongDescription {
            get {
                return mLongDescription;
            }
        }

        public string Unit
        {
            get
            {
                return mUnit;
            }
        }

        private readonly string mMnemonic;
        private readonly string mDescription;
        private readonly string mLongDescription;
        private readonly string mUnit;
    }
}
