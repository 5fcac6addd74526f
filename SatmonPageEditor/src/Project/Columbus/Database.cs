using System.IO;
using System.Linq;

namespace SatmonPageEditor.Project.Columbus
{
    /// <summary>
    /// The Columbus parameter database, read from a text export of the parameter table.
    /// </summary>
    public class Database : DatabaseBase
    {
        private static readonly Database mInstance = new Database();

        public static Database Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Reads a text file with one parameter per line, its twelve columns separated by tabs:
        /// project ID, LADT ID, parameter ID, mnemonic, description, unit, SID, status, init from
        /// DB (True/False), formatted length, keep history (True/False) and type. The whole file is
        /// read before the definitions are replaced, so a file that fails to parse leaves the
        /// previous ones in place. A repeated mnemonic (ignoring case) throws.
        /// </summary>
        public override void Load(Stream database, string filename)
        {
            SetParamDefs(TextDatabaseReader.ReadRecords(database, 12).Select(fields =>
                new ParamDef(fields[0], int.Parse(fields[1]), int.Parse(fields[2]), fields[3], fields[4], fields[5],
                             int.Parse(fields[6]), int.Parse(fields[7]), bool.Parse(fields[8]), int.Parse(fields[9]),
                             bool.Parse(fields[10]), fields[11])));
        }

        public override Utils.Tuple<IParamDef, bool> GetParamDef(string mnemonic)
        {
            return GetParamDef(mnemonic, new ParamDef(string.Empty, 0, 0, mnemonic, string.Empty, string.Empty, 0, 0, false, 0, false, string.Empty));
        }
    }
}
