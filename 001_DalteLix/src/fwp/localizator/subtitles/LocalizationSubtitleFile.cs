/*
 * Finds one .srt file for a uid, trying the language in use and then the first supported language,
 * and parses its timed blocks into a list once, at construction. Lookups then search that list by
 * time. When no file is found or nothing parses, the list stays empty, IsValid is false and every
 * lookup gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace fwp.localizator.subtitles
{
    /// <summary>
    /// The subtitles of a video, read from StreamingAssets/localization/subtitles/[iso]/[uid].srt
    /// in the language in use (else in the first supported language). SubRip format: blocks
    /// separated by an empty line, each an index, a "00:00:01,000 --> 00:00:03,500" time line and
    /// the text lines.
    /// </summary>
    public class LocalizationSubtitleFile
    {
        const string subtitles_folder = "subtitles";
        const string subtitle_extension = ".srt";

        struct Line
        {
            public double start;
            public double end;
            public string text;
        }

        readonly List<Line> lines = new List<Line>();
        readonly bool verbose;

        public bool IsValid => lines.Count > 0;

        /// <summary>
        /// The file is read and parsed only here, and later calls never touch the disk.
        /// </summary>
        public LocalizationSubtitleFile(string uid, bool verbose = false)
        {
            this.verbose = verbose;

            string path = solvePath(uid);
            if (path == null)
            {
                if (verbose) Debug.LogWarning("subtitles: no file for " + uid);
                return;
            }
            parse(File.ReadAllLines(path));
            if (verbose) Debug.Log("subtitles: " + uid + " x" + lines.Count + " @ " + path);
        }

        /// <summary>
        /// The text shown at that time (seconds), or an empty string between lines.
        /// </summary>
        public string extractLine(double timecode)
        {
            // The scan runs in file order, so where blocks overlap the earlier one wins; the end
            // is exclusive, so with 00:00:01,000 --> 00:00:03,500 the time 3.5 already gives an
            // empty string.
            foreach (Line line in lines)
            {
                if (timecode >= line.start && timecode < line.end) return line.text;
            }
            return string.Empty;
        }

        static string solvePath(string uid)
        {
            if (string.IsNullOrEmpty(uid)) return null;

            // Without a LanguagesMind no path is tried; when the language in use is also the first
            // supported one, it is tried twice.
            List<IsoLanguages> isos = new List<IsoLanguages>();
            LanguagesMind languages = LocalizatorMinds.Languages;
            if (languages != null)
            {
                isos.Add(languages.getLanguage());
                IsoLanguages[] supported = languages.getSupportedLanguages();
                if (supported != null && supported.Length > 0) isos.Add(supported[0]);
            }

            string folder = Path.Combine(Application.streamingAssetsPath, SheetsMind.sheets_folder, subtitles_folder);
            foreach (IsoLanguages iso in isos)
            {
                string path = Path.Combine(folder, iso.ToString(), uid + subtitle_extension);
                if (File.Exists(path)) return path;
            }
            return null;
        }

        void parse(string[] rows)
        {
            int i = 0;
            while (i < rows.Length)
            {
                string row = rows[i].Trim();
                // Rows without an arrow, such as block index numbers or stray text, are skipped
                // one by one until a time line is met.
                int arrow = row.IndexOf("-->", StringComparison.Ordinal);
                if (arrow < 0)
                {
                    i++;
                    continue;
                }

                Line line = new Line();
                // The single & runs both parses, so start and end are always assigned before timed
                // is read.
                bool timed = tryParseTime(row.Substring(0, arrow), out line.start) & tryParseTime(row.Substring(arrow + 3), out line.end);
                i++;

                List<string> texts = new List<string>();
                // Text runs up to the next blank or whitespace-only row, or the end of the file;
                // leading spaces of a text row are kept.
                while (i < rows.Length && rows[i].Trim().Length > 0)
                {
                    texts.Add(rows[i].TrimEnd('\r'));
                    i++;
                }
                line.text = string.Join("\n", texts);

                // A block whose times do not parse still uses up its text rows, so the next block
                // is found normally, but this block is not kept.
                if (timed) lines.Add(line);
                else if (verbose) Debug.LogWarning("subtitles: bad time line " + row);
            }
        }

        /// <summary>
        /// "hh:mm:ss,fff" (or with a dot) in seconds.
        /// </summary>
        static bool tryParseTime(string value, out double seconds)
        {
            seconds = 0d;
            // For example, "00:01:02,500" splits into 00, 01 and 02.500, giving 0*3600 + 1*60 +
            // 2.5 = 62.5 seconds; a value without exactly two colons fails.
            string[] parts = value.Trim().Replace(',', '.').Split(':');
            if (parts.Length != 3) return false;
            if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int h)) return false;
            if (!int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int m)) return false;
            if (!double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double s)) return false;
            seconds = h * 3600d + m * 60d + s;
            return true;
        }
    }
}
