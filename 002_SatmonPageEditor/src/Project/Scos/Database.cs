using SatmonPageEditor.Utils;

namespace SatmonPageEditor.Project.Scos
{
    public struct ParamDef : IParamDef
    {
        /// <summary>
        /// A null description or unit is stored as an empty string; a null mnemonic or subsystem is
        /// kept as null.
        /// </summary>
        public ParamDef(string mnemonic, string description, 
                        string subsystem, string unit)
        {
            mMnemonic = mnemonic;
            
            mDescription = (description != null) ? description : string.Empty;
            mSubsystem = subsystem;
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

        public string Subsystem {
            get {
                return mSubsystem;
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
        private readonly string mSubsystem;
        private readonly string mUnit;
    }

    /// <summary>
    /// SCOS project: binds the base project to the SCOS database instance.
    /// </summary>
    public class Project : ProjectBase
    {
        public Project()
        {
            mDatabase = Scos.Database.Instance;
        }
    }
}
