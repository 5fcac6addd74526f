using System.IO;
using System.Xml.Serialization;

namespace SatmonPageEditor.Project.TDX
{
    /// <summary>
    /// The TDX parameter database, an XML file read with XmlSerializer.
    /// </summary>
    public class Database : DatabaseBase
    {
        private static readonly Database mInstance = new Database();

        public static Database Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Reads the XmlSerializer form of a ParamDef array: &lt;ArrayOfParamDef&gt; holding one
        /// &lt;ParamDef&gt; per parameter with child elements ID, Mnemonic, Description, Subsystem,
        /// Unit, Decim, Nature and TLMType. The whole file is read before the definitions are
        /// replaced, so a file that fails to parse leaves the previous ones in place. A repeated
        /// mnemonic (ignoring case) throws.
        /// </summary>
        public override void Load(Stream database, string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ParamDef[]));
            SetParamDefs((ParamDef[])serializer.Deserialize(database));
        }

        public override Utils.Tuple<IParamDef, bool> GetParamDef(string mnemonic)
        {
            return GetParamDef(mnemonic, new ParamDef { Mnemonic = mnemonic, Description = string.Empty, Unit = string.Empty });
        }
    }
}
