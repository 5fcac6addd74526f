/*
 * Holds a flag set that picks which sections of a database to read, and the conversion types a
 * telemetry point can use.
 */
using SatmonPageEditor.PageTree;
using SatmonPageEditor.Project.EPS;
using SatmonPageEditor.Utils;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SatmonPageEditor.Project.EPS {
    [Serializable]
    [Flags]
    public enum ReadDatabaseType : int {
        DatabaseInfo = 0x0001,
        CMDDefinitions = 0x0002,
        TLMPoints = 0x0004,
        GlobalVariables = 0x0008,
        SpacecraftSystems = 0x0010,
        /// <summary>
        /// 0x001F is 1 | 2 | 4 | 8 | 0x10, the OR of the five flags above, so All selects every
        /// section.
        /// </summary>
        All = 0x001F
    }

    public enum TLMConversionType {
        DEC_FORMAT = 0,
        STATE_FORMAT = 1,
        TIME_FORMAT = 2,
        HEX_FORMAT = 3,
        BIN_FORMAT = 4,
        EU_FORMAT = 5,
        FLOAT_FORMAT = 6,
        LINEAR_FORMAT = 7,
        SC_FORMAT = 8,
        STRING_FORMAT = 9,
        /// <summary>
        /// NotSpecified comes right after the ten formats numbered 0 to 9.
        /// </summary>
        NotSpecified = 10
    }
}
