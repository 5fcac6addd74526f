using System.IO;
using System.Linq;

namespace SatmonPageEditor.Project.MSG
{
    /// <summary>
    /// The MSG parameter database.
    /// </summary>
    public class Database : DatabaseBase
    {
        private static readonly Database mInstance = new Database();

        public static Database Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Reads a text file with one parameter per line: mnemonic, description, long description
        /// and unit, separated by tabs. The whole file is read before the definitions are replaced,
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
}
