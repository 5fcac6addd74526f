using System;
using System.Collections.Generic;
using System.IO;

namespace SatmonPageEditor.Project
{
    /// <summary>
    /// Reads the text databases: one parameter per line, its fields separated by tabs in the
    /// order of the kind's ParamDef constructor. Blank lines are skipped.
    /// </summary>
    internal static class TextDatabaseReader
    {
        /// <summary>
        /// Each record has exactly fieldCount fields: missing trailing fields are empty and extra
        /// fields are dropped.
        /// </summary>
        public static List<string[]> ReadRecords(Stream database, int fieldCount)
        {
            List<string[]> records = new List<string[]>();
            StreamReader reader = new StreamReader(database);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;

                string[] fields = line.Split('\t');
                string[] record = new string[fieldCount];
                for (int i = 0; i < fieldCount; i++)
                {
                    record[i] = i < fields.Length ? fields[i].Trim() : string.Empty;
                }
                records.Add(record);
            }

            return records;
        }
    }
}
