using System.Collections.Generic;
using System.IO;

namespace SatmonPageEditor.Project.Default
{
    /// <summary>
    /// The parameter database used when no mission kind applies.
    /// </summary>
    public class Database : DatabaseBase
    {
        private static readonly Database mInstance = new Database();

        public static Database Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Reads a text file with one parameter per line: mnemonic, description and unit, separated
        /// by tabs. The whole file is read before the definitions are replaced, so a file that
        /// fails to parse leaves the previous ones in place. A repeated mnemonic (ignoring case)
        /// throws.
        /// </summary>
        public override void Load(Stream database, string filename)
        {
            SortedDictionary<string, IParamDef> paramDefs = new SortedDictionary<string, IParamDef>();
            foreach (string[] fields in TextDatabaseReader.ReadRecords(database, 3))
            {
                ParamDef paramDef = new ParamDef(fields[0], fields[1], fields[2]);
                paramDefs.Add(paramDef.Mnemonic.ToUpper(), paramDef);
            }
            mParamDefs = paramDefs;
        }

        /// <summary>
        /// The lookup ignores case; an unknown mnemonic gives an empty definition and false.
        /// </summary>
        public override Utils.Tuple<IParamDef, bool> GetParamDef(string mnemonic)
        {
            IParamDef paramDef;
            if (mParamDefs.TryGetValue(mnemonic.ToUpper(), out paramDef))
            {
                return Utils.Tuple.Create(paramDef, true);
            }

            return Utils.Tuple.Create<IParamDef, bool>(new ParamDef(mnemonic, string.Empty, string.Empty), false);
        }
    }
}
