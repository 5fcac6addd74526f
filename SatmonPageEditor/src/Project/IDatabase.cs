/*
 * IParamDef gives a parameter's mnemonic, description and unit. IDatabase loads definitions from a
 * stream with its file name and keeps them in a string-keyed dictionary. It also maps stored
 * mnemonics to display mnemonics and back, filters parameter names, and builds nodes in a WPF
 * TreeView.
 */
using SatmonPageEditor.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;

namespace SatmonPageEditor.Project {

    public interface IParamDef {
        String Mnemonic {
            get;
        }
        String Description {
            get;
        }
        String Unit {
            get;
        }
    }
    public interface IDatabase {
        void Load(Stream database, string filename);
        IDictionary<String, IParamDef> ParamDefs {
            get;
        }
        /// <summary>
        /// Returns a definition paired with a bool, using the Utils.Tuple type instead of
        /// System.Tuple.
        /// </summary>
        Utils.Tuple<IParamDef, bool> GetParamDef(String mnemonic);
        String GetDisplayMnemonic(String mnemonic);
        /// <summary>
        /// Does the reverse of GetDisplayMnemonic: it takes the displayed form and returns the
        /// stored mnemonic.
        /// </summary>
        String GetMnemonic(String displayMnemonic);
        void CreateDirNodes(IDictionary<String, IParamDef> paramDefs, TreeView parameterTree, bool expand);
        bool FilterParameterName(string parameterName, string filter);
        String GetDisplayUnit(String unit);
        String GetParameterDisplayStringForTree(String mnemonic);
    }
}
