using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;

namespace SatmonPageEditor.Project.RAMSES
{
    /// <summary>
    /// The RAMSES parameter database, an XML file read with XPath.
    /// </summary>
    public class Database : DatabaseBase
    {
        private static readonly Database mInstance = new Database();

        public static Database Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Reads &lt;Parameters&gt; holding one &lt;Parameter name mnemonic description subsystem
        /// unit/&gt; per parameter; a missing attribute reads as empty. The whole file is read
        /// before the definitions are replaced, so a file that fails to parse leaves the previous
        /// ones in place. A repeated mnemonic (ignoring case) throws.
        /// </summary>
        public override void Load(Stream database, string filename)
        {
            SortedDictionary<string, IParamDef> paramDefs = new SortedDictionary<string, IParamDef>();
            XPathNavigator navigator = new XPathDocument(database).CreateNavigator();
            foreach (XPathNavigator parameter in navigator.Select("/Parameters/Parameter"))
            {
                ParamDef paramDef = new ParamDef(parameter.GetAttribute("name", string.Empty), parameter.GetAttribute("mnemonic", string.Empty),
                                                 parameter.GetAttribute("description", string.Empty), parameter.GetAttribute("subsystem", string.Empty),
                                                 parameter.GetAttribute("unit", string.Empty));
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

            return Utils.Tuple.Create<IParamDef, bool>(new ParamDef(string.Empty, mnemonic, string.Empty, string.Empty, string.Empty), false);
        }
    }
}
