using System.IO;
using System.Linq;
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
    /// The SCOS parameter database.
    /// </summary>
    public class Database : DatabaseBase
    {
        private static readonly Database mInstance = new Database();

        public static Database Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Reads a text file with one parameter per line: mnemonic, description, subsystem and
        /// unit, separated by tabs. The whole file is read before the definitions are replaced,
        /// so a file that fails to parse leaves the previous ones in place. A repeated mnemonic
        /// (ignoring case) throws.
        /// </summary>
        public override void Load(Stream database, string filename)
        {
            SetParamDefs(TextDatabaseReader.ReadRecords(database, 4).Select(fields => new ParamDef(fields[0], fields[1], fields[2], fields[3])));
        }

        public override Utils.Tuple<IParamDef, bool> GetParamDef(string mnemonic)
        {
            return GetParamDef(mnemonic, new ParamDef(mnemonic, string.Empty, string.Empty, string.Empty));
        }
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
