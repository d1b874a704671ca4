using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace fwp.localizator
{
    /// <summary>
    /// The texts, read from the sheet files in StreamingAssets/localization/ (one "name.tsv" per
    /// sheet). A sheet is tab separated: its first line holds "uid" then the column names; a column
    /// named after an IsoLanguages value holds that language, other columns are ignored. The files are
    /// read at the first query.
    /// </summary>
    public class SheetsMind : LocalizationMind
    {
        public const string sheets_folder = "localization";
        const string sheet_extension = ".tsv";
        const char separator = '\t';

        class Sheet
        {
            public string name;
            public IsoLanguages?[] columns;
            public Dictionary<string, string[]> lines = new Dictionary<string, string[]>();
        }

        List<Sheet> sheets;

        public SheetsMind()
        {
            LocalizatorMinds.Sheets = this;
        }

        static string SheetsPath => Path.Combine(Application.streamingAssetsPath, sheets_folder);

        /// <summary>
        /// Sheets are searched in file name order; an empty cell gives the text of the sheet's first
        /// language column.
        /// </summary>
        public string getContent(string uid, IsoLanguages iso)
        {
            if (sheets == null) load();

            foreach (Sheet sheet in sheets)
            {
                if (!sheet.lines.TryGetValue(uid, out string[] cells)) continue;

                int index = Array.IndexOf(sheet.columns, iso);
                string text = index >= 0 && index < cells.Length ? cells[index] : string.Empty;
                if (string.IsNullOrEmpty(text))
                {
                    for (int i = 0; i < sheet.columns.Length && i < cells.Length; i++)
                    {
                        if (!sheet.columns[i].HasValue) continue;
                        text = cells[i];
                        break;
                    }
                }
                return text;
            }

            log("missing uid: " + uid + " (" + iso + ")");
            return string.Empty;
        }

        void load()
        {
            sheets = new List<Sheet>();

            string folder = SheetsPath;
            if (!Directory.Exists(folder))
            {
                Debug.LogWarning("loca: no sheets folder @ " + folder);
                return;
            }

            string[] files = Directory.GetFiles(folder, "*" + sheet_extension);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                Sheet sheet = parse(Path.GetFileNameWithoutExtension(file), File.ReadAllLines(file));
                if (sheet == null) continue;
                sheets.Add(sheet);
                log("sheet " + sheet.name + " x" + sheet.lines.Count);
            }
        }

        static Sheet parse(string name, string[] rows)
        {
            if (rows.Length <= 0) return null;

            Sheet sheet = new Sheet { name = name };
            string[] header = rows[0].TrimEnd('\r').Split(separator);
            sheet.columns = new IsoLanguages?[header.Length];
            for (int i = 1; i < header.Length; i++)
            {
                string column = header[i].Trim();
                if (Enum.IsDefined(typeof(IsoLanguages), column)) sheet.columns[i] = (IsoLanguages)Enum.Parse(typeof(IsoLanguages), column);
            }

            for (int r = 1; r < rows.Length; r++)
            {
                string[] cells = rows[r].TrimEnd('\r').Split(separator);
                string uid = cells[0].Trim();
                if (uid.Length <= 0) continue;
                sheet.lines[uid] = cells;
            }
            return sheet;
        }
    }
}
