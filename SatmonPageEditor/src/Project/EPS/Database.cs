using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Xml;

using SatmonPageEditor.Utils;

#pragma warning disable 1591

namespace SatmonPageEditor.Project.EPS
{
    /// <summary>
    /// The EPS parameter database, read from a LIS file: its telemetry points and global
    /// variables are the parameters, and its spacecraft subsystems give the tree its folders.
    /// </summary>
    public class Database : DatabaseBase
    {
        private static readonly Database mInstance = new Database();

        private LISDatabase mLISDatabase = new LISDatabase();

        public static Database Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Reads the whole LIS file first, so a file that fails to parse leaves the previous
        /// definitions in place. A repeated mnemonic or global variable name throws.
        /// </summary>
        public override void Load(Stream database, string filename)
        {
            LISDatabase lisDatabase = new LISDatabase();
            lisDatabase.LoadLIS(database);

            List<ParamDef> paramDefs = new List<ParamDef>();
            foreach (TLMPointInfo tlmPoint in lisDatabase.TLMPoints)
            {
                paramDefs.Add(new ParamDef(tlmPoint.Mnemonic, tlmPoint.Description, tlmPoint.Units));
            }
            foreach (GlobalVariableInfo globalVariable in lisDatabase.GlobalVariables)
            {
                paramDefs.Add(new ParamDef(globalVariable.Name, globalVariable.Description, string.Empty));
            }

            SetParamDefs(paramDefs);
            mLISDatabase = lisDatabase;
        }

        public override Utils.Tuple<IParamDef, bool> GetParamDef(string mnemonic)
        {
            return GetParamDef(mnemonic, new ParamDef(mnemonic, string.Empty, string.Empty));
        }

        /// <summary>
        /// A parameter that belongs to a subsystem goes under the path of its parent subsystems,
        /// root first; any other parameter is grouped by the first two characters as in the base.
        /// </summary>
        public override void CreateDirNodes(IDictionary<string, IParamDef> paramDefs, TreeView parameterTree, bool expand)
        {
            parameterTree.Items.Clear();

            // Insert a node for parameters which are just text (i.e. are not present in the database.)
            TreeViewItem textTreeViewItem = new TreeViewItem();
            textTreeViewItem.Header = "Text";
            textTreeViewItem.Tag = "Text";
            parameterTree.Items.Add(textTreeViewItem);

            foreach (IParamDef paramDef in paramDefs.Values)
            {
                TreeViewItem dirNode;
                string subsystem = mLISDatabase.GetSubsystemName(mLISDatabase.ParameterNameToParameterID(paramDef.Mnemonic));
                if (subsystem != null)
                {
                    List<string> path = new List<string>();
                    string[] parents = mLISDatabase.GetParentSubsystemNames(subsystem);
                    if (parents != null)
                    {
                        path.AddRange(parents);
                        path.Reverse();
                    }
                    path.Add(subsystem);
                    dirNode = AddNodePath(parameterTree.Items, path.ToArray(), expand);
                }
                else
                {
                    string mnemonic = GetDisplayMnemonic(paramDef.Mnemonic);
                    dirNode = AddDirNode(parameterTree.Items, mnemonic.Length > 1 ? mnemonic.Substring(0, 2) : mnemonic, expand);
                }

                AddParameterNode(dirNode, paramDef.Mnemonic);
            }
        }
    }

    //  For messages and parameters
    public class DatabaseInfo
    {
        public string Type;
        public string Filename;
        public string Name;
        public string Spacecraft;
        public string Scenario;
        public int Release;
        public int Level;
    }

    //  Used for commands
    public class CommandDefinitionInfo
    {
        public string Mnemonic;
        public string AliasMnemonic;  // Use for watch keys and anywhere else a short name is required
        public string Description;
        public string Critical;
    }

    // Used for global variables
    public class GlobalVariableInfo
    {
        public string Name;
        public string Description;
        public int ID;
        public int Period;
    }

    /// <summary>
    /// Converts HRD/GRD pages into the GRD page type used by the EPS project.
    /// </summary>
    class GRDPageConverter
    {
        /// <summary>
        /// Takes a XmlDocument of a GRD/HRD page and converts it to a GRD page of the new format.
        /// </summary>
        public static XmlDocument Convert(XmlDocument source)
        {
            XmlDocument target = new XmlDocument();
            // Only the root element is converted. The XML declaration and anything outside the
            // root are not copied.
            target.AppendChild(ConvertPageElement(source.DocumentElement, target));

            return target;
        }

        /// <summary>
        /// Copies the known page attributes; any "type" value is replaced with the fixed GRD page
        /// type. Each child element becomes a TimePlot.
        /// </summary>
        static XmlElement ConvertPageElement(XmlElement elem, XmlDocument doc)
        {
            XmlElement target = doc.CreateElement("Page");

            if (elem.HasAttribute("icon")) target.SetAttribute("icon", elem.GetAttribute("icon"));
            if (elem.HasAttribute("type")) target.SetAttribute("type", "HA.Satmon.GRDPage");
            if (elem.HasAttribute("backColor")) target.SetAttribute("backColor", elem.GetAttribute("backColor"));
            if (elem.HasAttribute("height")) target.SetAttribute("height", elem.GetAttribute("height"));
            if (elem.HasAttribute("width")) target.SetAttribute("width", elem.GetAttribute("width"));
            if (elem.HasAttribute("title")) target.SetAttribute("title", elem.GetAttribute("title"));
            if (elem.HasAttribute("timeDuration"))
            {
                // timeDuration must be a whole number of seconds; a non-integer value makes
                // int.Parse throw and stops the conversion.
                TimeSpan ts = TimeSpan.FromSeconds(int.Parse(elem.GetAttribute("timeDuration")));
                target.SetAttribute("timeDuration", TimeUtils.FormatTimeSpan(ts));
            }

            // The cast in the loop means any non-element child, such as a comment or text node,
            // throws InvalidCastException.
            foreach (XmlElement child in elem.ChildNodes)
            {
                XmlElement convertedChild = ConvertLinePlotElement(child, doc);
                target.AppendChild(convertedChild);
            }

            return target;
        }

        /// <summary>
        /// Keeps only the height and y-scale attributes; each child element becomes a TimePlotLine.
        /// </summary>
        static XmlElement ConvertLinePlotElement(XmlElement elem, XmlDocument doc)
        {
            XmlElement target = doc.CreateElement("TimePlot");

            if (elem.HasAttribute("relheight")) target.SetAttribute("relHeight", elem.GetAttribute("relheight"));
            if (elem.HasAttribute("yMin")) target.SetAttribute("yMin", elem.GetAttribute("yMin"));
            if (elem.HasAttribute("yMax")) target.SetAttribute("yMax", elem.GetAttribute("yMax"));
            if (elem.HasAttribute("yScaleCaption")) target.SetAttribute("yScaleCaption", elem.GetAttribute("yScaleCaption"));

            foreach (XmlElement child in elem.ChildNodes)
            {
                XmlElement convertedChild = ConvertPlotLineElement(child, doc);
                target.AppendChild(convertedChild);
            }

            return target;
        }

        /// <summary>
        /// Only known attributes are copied. Point symbol names are matched without case and
        /// changed to their new names, so "cross" becomes "DiagonalCross".
        /// </summary>
        static XmlElement ConvertPlotLineElement(XmlElement elem, XmlDocument doc)
        {
            XmlElement target = doc.CreateElement("TimePlotLine");

            if (elem.HasAttribute("mnemonic")) target.SetAttribute("mnemonic", elem.GetAttribute("mnemonic"));
            if (elem.HasAttribute("lineColour")) target.SetAttribute("lineColour", elem.GetAttribute("lineColour"));

            if (elem.HasAttribute("pointSymbol"))
            {
                switch (elem.GetAttribute("pointSymbol").ToLower())
                {
                    case "none": target.SetAttribute("pointSymbol", "None"); break;
                    case "point": target.SetAttribute("pointSymbol", "Point"); break;
                    case "circle": target.SetAttribute("pointSymbol", "Circle"); break;
                    case "triangle": target.SetAttribute("pointSymbol", "Triangle"); break;
                    case "cross": target.SetAttribute("pointSymbol", "DiagonalCross"); break;
                    case "square": target.SetAttribute("pointSymbol", "Square"); break;
                    case "diamond": target.SetAttribute("pointSymbol", "Diamond"); break;
                    // An unknown symbol leaves pointSymbol out of the new line element.
                    default: Console.WriteLine(""); break;
                }
            }

            if (elem.HasAttribute("legendText")) target.SetAttribute("legendText", elem.GetAttribute("legendText"));
            if (elem.HasAttribute("showPointsOnly")) target.SetAttribute("showPointsOnly", elem.GetAttribute("showPointsOnly"));

            return target;
        }
    }
}
