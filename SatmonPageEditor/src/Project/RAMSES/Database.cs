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
            List<ParamDef> paramDefs = new List<ParamDef>();
            XPathNavigator navigator = new XPathDocument(database).CreateNavigator();
            foreach (XPathNavigator parameter in navigator.Select("/Parameters/Parameter"))
            {
                paramDefs.Add(new ParamDef(parameter.GetAttribute("name", string.Empty), parameter.GetAttribute("mnemonic", string.Empty),
                                           parameter.GetAttribute("description", string.Empty), parameter.GetAttribute("subsystem", string.Empty),
                                           parameter.GetAttribute("unit", string.Empty)));
            }
            SetParamDefs(paramDefs);
        }

        public override Utils.Tuple<IParamDef, bool> GetParamDef(string mnemonic)
        {
            return GetParamDef(mnemonic, new ParamDef(string.Empty, mnemonic, string.Empty, string.Empty, string.Empty));
        }
    }
}
