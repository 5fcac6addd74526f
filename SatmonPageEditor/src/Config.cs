using System;
using System.IO;
using System.Xml.Serialization;

namespace SatmonPageEditor
{
    /// <summary>
    /// The editor's user settings: defaults for new pages, the last database and pages folder, and
    /// switches for what is written to pages. One instance is loaded on first use from the user
    /// config file, or made with the defaults below when there is none (first run, or after Delete
    /// User Config). Save writes all public properties back with the XmlSerializer.
    /// </summary>
    public class Config
    {
        #region Fields

        private static readonly XmlSerializer mSerializer = new XmlSerializer(typeof(Config));
        private static Config mInstance;

        #endregion

        #region Instance

        /// <summary>
        /// The user config file, in the per-user folder MainWindow creates; DeleteUserConfig deletes
        /// this same file.
        /// </summary>
        public static string FileName
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DalleRia\\SatmonPageEditor"), "SatmonPageEditor.config.xml");
            }
        }

        /// <summary>
        /// The settings, loaded from FileName on first access.
        /// </summary>
        public static Config Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = Load(FileName);
                return mInstance;
            }
        }

        /// <summary>
        /// Reads the settings from <paramref name="fileName"/>. A missing file gives the defaults;
        /// settings absent from the file keep their defaults.
        /// </summary>
        public static Config Load(string fileName)
        {
            if (!File.Exists(fileName))
                return new Config();
            using (FileStream stream = File.OpenRead(fileName))
            {
                return (Config)mSerializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the settings to the user config file.
        /// </summary>
        public void Save()
        {
            Save(FileName);
        }

        public void Save(string fileName)
        {
            using (FileStream stream = File.Create(fileName))
            {
                mSerializer.Serialize(stream, this);
            }
        }

        #endregion

        #region Editor

        /// <summary>
        /// What a parameter dropped on an alphanumeric page inserts.
        /// </summary>
        public InsertParamMode DefaultInsertMode { get; set; } = InsertParamMode.Parameter;

        /// <summary>
        /// The database opened at start: an absolute path, a path relative to the exe folder, or a
        /// URL; empty when none has been chosen.
        /// </summary>
        public string DatabaseFilename { get; set; } = string.Empty;

        /// <summary>
        /// Stores an opened database's path relative to the exe folder instead of absolute.
        /// </summary>
        public bool SaveRelativeDatabaseFilename { get; set; } = false;

        public string DatabasePassword { get; set; } = string.Empty;

        /// <summary>
        /// The pages folder shown in the pages tree; empty when none has been chosen.
        /// </summary>
        public string PageRoot { get; set; } = string.Empty;

        /// <summary>
        /// A folder holding a file that matches this search pattern is left out of the page tree,
        /// with its subfolders.
        /// </summary>
        public string DoNotIncludeInPageTreeFileName { get; set; } = "DoNotIncludeInPageTree.txt";

        /// <summary>
        /// Units are shown as "[unit]".
        /// </summary>
        public bool SurroundUnitWithBrackets { get; set; } = false;

        /// <summary>
        /// Dropped parameters insert their name, description and unit as references to the
        /// parameter (mnemonic!name ...) rather than as fixed text.
        /// </summary>
        public bool UseStaticParameterProperties { get; set; } = false;

        /// <summary>
        /// Output fields write their default value to the page, and its row is shown in their
        /// properties.
        /// </summary>
        public bool IncludeOutputAlphaDefaultValue { get; set; } = false;

        #endregion

        #region Alphanumeric pages

        public string ANDPageTitle { get; set; } = "New Alphanumeric Page";

        /// <summary>
        /// The type written on alphanumeric pages; it reads back as an alphanumeric page.
        /// </summary>
        public string ANDPageType { get; set; } = "HA.Satmon.ANDPage";

        public string ANDPageBackColor { get; set; } = "black";

        public string ANDPageForeColor { get; set; } = "white";

        public int ANDPageCols { get; set; } = 80;

        public int ANDPageRows { get; set; } = 24;

        public bool ANDKeepAspectRatio { get; set; } = true;

        public string ANDDatasourceRef { get; set; } = string.Empty;

        public bool ANDWriteDatasourceRef { get; set; } = false;

        public string ANDFontName { get; set; } = "Courier New";

        /// <summary>
        /// In points.
        /// </summary>
        public double ANDFontSize { get; set; } = 12.0;

        /// <summary>
        /// The colour of parameter names inserted with a dropped parameter.
        /// </summary>
        public string ANDTextColor { get; set; } = "yellow";

        /// <summary>
        /// The colour of descriptions and units inserted with a dropped parameter.
        /// </summary>
        public string ANDDescriptionColor { get; set; } = "cyan";

        #endregion

        #region Plot pages

        public string PlotPageTitle { get; set; } = "New Plot Page";

        /// <summary>
        /// The type written on plot pages; it reads back as a line plot page.
        /// </summary>
        public string PlotPageType { get; set; } = "HA.Satmon.GRDPage";

        public int PlotWidth { get; set; } = 800;

        public int PlotHeight { get; set; } = 600;

        public string PlotDatasourceRef { get; set; } = string.Empty;

        public bool PlotWriteDatasourceRef { get; set; } = false;

        #endregion

        #region Procedure pages

        public bool ProcWriteDatasourceRef { get; set; } = false;

        #endregion
    }
}
