/*
 * Turns the text of a directory listing into an array of FileDetail entries. GetFileDetails splits
 * the text into lines and lets GuessFileListStyle choose one style for the whole listing from the
 * first line it recognises. It then sends every non-empty line to that style's parser. Each parser
 * peels fields off the front of the trimmed line, often through CutSubstringFromStringWithTrim. It
 * parses the date with a fixed exact format and uses the FileDetail constructor without a date
 * when that parse fails. Nothing here catches a Substring, index or number error, so one malformed
 * line fails the whole listing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace FTPUtils.Utils
{
    internal static class FileDetailParser
    {
		/// <summary>
		/// Sixteen characters with a 24-hour clock; ParseFileDetailFromUnixStyleRecord cuts exactly
		/// this stamp, including its inner space, out of the line.
		/// </summary>
		private const string UNIX_DATE_FORMAT = "yyyy-MM-dd HH:mm";
		/// <summary>
		/// Day-first date with a two-digit year and a 12-hour clock, with the AM/PM designator
		/// attached to the minutes; the invariant culture makes the designator "AM" or "PM".
		/// </summary>
		private const string WINDOWS_DATE_FORMAT = "dd-MM-yy hh:mmtt";
        /// <summary>
        /// Day-first date with seconds and a 24-hour clock; it is shared by both IED parsers, which
        /// join the date and time tokens with one space to match it.
        /// </summary>
        private const string IED_DATE_FORMAT = "dd/MM/yy HH:mm:ss";
 
        /// <summary>
        /// Reads fields by fixed position: eight date characters, seven time characters, then
        /// either "&lt;DIR&gt;" or a size token, and finally the name; the size is removed but
        /// never parsed.
        /// </summary>
        private static FileDetail ParseFileDetailFromWindowsStyleRecord(String dataRecord)
        {
            bool valid = false;
            DateTime dateTime = DateTime.MinValue;
            string trimmedDataRecord = dataRecord.Trim();
            string date = trimmedDataRecord.Substring(0, 8);
            // Trimming after each cut makes the next field start at index 0 whatever the amount of
            // padding between columns.
            trimmedDataRecord = trimmedDataRecord.Substring(8, trimmedDataRecord.Length - 8).Trim();
            // A seven-character time such as "01:05PM", as WINDOWS_DATE_FORMAT reads it.
            string time = trimmedDataRecord.Substring(0, 7);
            trimmedDataRecord = trimmedDataRecord.Substring(7, trimmedDataRecord.Length - 7).Trim();
            string dateTimeString = date + " " + time;
            // On failure dateTime stays DateTime.MinValue, and the dateless FileDetail constructor
            // is used below instead.
            valid = DateTime.TryParseExact(dateTimeString, WINDOWS_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
            bool isDirectory;
            // Substring(0, 5) throws if fewer than five characters remain after the time.
            if (trimmedDataRecord.Substring(0, 5) == "<DIR>")
            {
                isDirectory = true;
                trimmedDataRecord = trimmedDataRecord.Substring(5, trimmedDataRecord.Length - 5).Trim();
            }
            else
            {
                // Drops the size token up to its first space and keeps the rest, so spaces inside
                // the name survive; with no space, IndexOf gives -1, Remove(0, 0) removes nothing,
                // and the whole remainder becomes the name.
                trimmedDataRecord = trimmedDataRecord.Remove(0, trimmedDataRecord.IndexOf(' ') + 1);
                isDirectory = false;
            }
            string name = trimmedDataRecord;
            if (valid)
            {
                return new FileDetail(isDirectory, dateTime, name);
            }
            else
            {
                return new FileDetail(isDirectory, name);
            }
        }

        /// <summary>
        /// Expects a mode string, a link count, owner, group, size, a "yyyy-MM-dd HH:mm" stamp and
        /// the name, each separated by spaces.
        /// </summary>
        private static FileDetail ParseFileDetailFromUnixStyleRecord(string dataRecord)
        {         
            // Only the first nine characters are kept as flags; the first one tells a directory
            // ('d') from anything else.
            string flags = dataRecord.Trim().Substring(0, 9);
            bool isDirectory = flags[0] == 'd';

            // Skips the ten-character mode string plus one separator, then trims so the next cut
            // starts on a field.
            dataRecord = dataRecord.Trim().Substring(11).Trim();

            // The link count is cut off and discarded.
            CutSubstringFromStringWithTrim(ref dataRecord, ' ', 0);
            string owner = CutSubstringFromStringWithTrim(ref dataRecord, ' ', 0);
			string group = CutSubstringFromStringWithTrim(ref dataRecord, ' ', 0);
            // long.Parse throws FormatException on a non-numeric size and OverflowException on one
            // too large for long.
            long size = long.Parse(CutSubstringFromStringWithTrim(ref dataRecord, ' ', 0), CultureInfo.InvariantCulture);
            // Starting the search at index 11 keeps the space inside a "yyyy-MM-dd HH:mm" stamp
            // within the cut; the rest becomes the name.
            string time = CutSubstringFromStringWithTrim(ref dataRecord, ' ', 11);
            DateTime dt;
            bool valid = DateTime.TryParseExact(time, UNIX_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
            string name = dataRecord;

            if (valid)
            {
                return new FileDetail(flags, owner, group, isDirectory, dt, name, size);
            }
            else
            {
                return new FileDetail(flags, owner, group, isDirectory, name, size);
            }
        }

        /// <summary>
        /// Expects name, size or "&lt;DIR&gt;", date and time as space-separated tokens, so the
        /// name itself cannot contain a space.
        /// </summary>
        private static FileDetail ParseFileDetailFromIEDStyleRecord(string dataRecord)
        {
            string name = string.Empty;
            bool isDirectory = false;
            long size = 0;
            string trimmedDataRecord = dataRecord.Trim();
			string[] tokens = trimmedDataRecord.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// Three tokens mean the size and date ran together; the last eight characters are
			// taken as the date and the rest as the size, e.g. a 13-character token gives a
			// 5-digit size; a token shorter than eight characters makes Substring throw.
			if (tokens.Length == 3)
			{ 
				string nameToken = tokens[0];
				string sizeToken = tokens[1].Substring(0, tokens[1].Length - 8);
				string dateToken = tokens[1].Substring(tokens[1].Length - 8);
				string timeToken = tokens[2];
				tokens = new string[] { nameToken, sizeToken, dateToken, timeToken };	
			}

			List<String> list = new List<String>();
			foreach (string token in tokens)
			{
				if (string.IsNullOrEmpty(token) == false)
				{
					list.Add(token);
				}
			}

			// Indexes up to list[3] require at least four tokens; fewer throw
			// ArgumentOutOfRangeException.
			name = list[0];
            if (list[1] == "<DIR>")
            {
                isDirectory = true;
            }
            else
            {
                isDirectory = false;
                if (!long.TryParse(list[1], out size))
                {
                    // This exception is not caught here, so it ends GetFileDetails for the whole
                    // listing.
                    throw new Exception(String.Format("{0} is not a valid size (integer)!", list[1]));
                }
            }
            string dateTimeString = list[2] + " " + list[3];
            DateTime dt;
            bool valid = DateTime.TryParseExact(dateTimeString, IED_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);

            if (valid)
            {
                return new FileDetail(isDirectory, dt, name, size);
            }
            else
            {
                return new FileDetail(isDirectory, name, size);
            }
        }

        /// <summary>
        /// Field order here is date, time, size or "&lt;DIR&gt;", name; the name may contain spaces.
        /// </summary>
        private static FileDetail ParseFileDetailFromNewIEDStyleRecord(string dataRecord)
        {
            string name = string.Empty;
            bool isDirectory = false;
            long size = 0;
            string trimmedDataRecord = dataRecord.Trim();
            string[] tokens = trimmedDataRecord.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            List<String> list = new List<String>();
            foreach (string token in tokens)
            {
                if (string.IsNullOrEmpty(token) == false)
                {
                    list.Add(token);
                }
            }

            // Rejoins every token after the third with single spaces, so runs of spaces inside a
            // name shrink to one; exactly three tokens give an empty name, and fewer make GetRange
            // throw.
            name = string.Join(" ", list.GetRange(3, list.Count - 3));
            if (list[2] == "<DIR>")
            {
                isDirectory = true;
            }
            else
            {
                isDirectory = false;
                // A directory keeps size 0; only a size token that is not "<DIR>" must parse as an
                // integer.
                if (!long.TryParse(list[2], out size))
                {
                    throw new Exception(String.Format("{0} is not a valid size (integer)!", list[2]));
                }
            }
            string dateTimeString = list[0] + " " + list[1];
            DateTime dt;
            bool valid = DateTime.TryParseExact(dateTimeString, IED_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);

            if (valid)
            {
                return new FileDetail(isDirectory, dt, name, size);
            }
            else
            {
                return new FileDetail(isDirectory, name, size);
            }
        }

        /// <summary>
        /// Guesses the style of a directory listing.
        /// </summary>
        private static FileListStyle GuessFileListStyle(string[] dataRecords)
        {
            // The first line that passes any test decides the style, and the tests run in this
            // order, so a line that looks like a Unix mode string wins over a date.
            foreach (string dataRecord in dataRecords)
            {
                // Ten groups on a ten-character prefix make the unanchored pattern cover the whole
                // prefix, so a line must start with a full mode string such as "drwxr-xr-x".
                if (dataRecord.Length > 10 && Regex.IsMatch(dataRecord.Substring(0, 10), "(-|d)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)"))
                {
                    return FileListStyle.Unix;
                }
                // The eight-character pattern on an eight-character prefix means the line must
                // start with a dash-separated date.
                if (dataRecord.Length > 8 && Regex.IsMatch(dataRecord.Substring(0, 8), "[0-9][0-9]-[0-9][0-9]-[0-9][0-9]"))
                {
                    return FileListStyle.Windows;
                }
                // A slash-separated date at the start marks the format whose fields start with
                // date and time.
                if (dataRecord.Length > 8 && Regex.IsMatch(dataRecord.Substring(0, 8), "[0-9][0-9]/[0-9][0-9]/[0-9][0-9]")) 
                {
                    return FileListStyle.NewIED;
                }
            }
            // Reached when no line matched, including an empty listing, so the name-first IED
            // layout is the fallback.
            return FileListStyle.IED;
        }
        
        /// <summary>
        /// Cuts a substring from a string. The string is trimmed (shortened) AFTER the cut. The original data variable should
        /// not have any whitespace in the beginning before calling this function. 
        /// 
        /// This function is intended to be used iteratively for same data variable.
        /// </summary>
        /// <param name="trimmedDataRecord"> A trimmed string: No whitespace in the beginning. It is passed as reference so the
        /// string will be trimmed (shortened) AFTER the cut.</param>
        /// <param name="character"> A character saying the cut point.</param>
        /// <param name="startIndex"> Where to start the search for the cut character.</param>
        /// <returns>A string that was removed from dataRecord variable.</returns>
        private static string CutSubstringFromStringWithTrim(ref string trimmedDataRecord, char character, int startIndex)
        {
            // If the character is absent from startIndex on, IndexOf returns -1 and Substring
            // throws, so every cut field must be followed by a space.
            int index = trimmedDataRecord.IndexOf(character, startIndex);
            string substring = trimmedDataRecord.Substring(0, index);
            // The remainder starts at the separator; Trim removes it with any further padding,
            // e.g. "root   staff 42" yields "root" and leaves "staff 42".
            trimmedDataRecord = trimmedDataRecord.Substring(index).Trim();
            return substring;
        }

        /// <summary>
        /// Reads a subdirectory listing and returns an array of FileDetails.
        /// </summary>
        /// <param name="datastring">The whole subdirectory listing.</param>
        /// <returns>A table of metadata of subdirectory items.</returns>
        public static FileDetail[] GetFileDetails(String datastring)
        {
            List<FileDetail> list = new List<FileDetail>();
            // Splitting on '\n' alone leaves '\r' on lines ending in CRLF; each parser trims its
            // record, which removes it.
            string[] dataRecords = datastring.Split('\n');
            FileListStyle style = GuessFileListStyle(dataRecords);
            foreach (string dataRecord in dataRecords)
            {
                if (style != FileListStyle.Unknown && dataRecord != "")
                {
                    // The ".." placeholder is replaced in each style case handled below.
                    FileDetail fileDetail = new FileDetail("..");
                    switch (style)
                    {
                        case FileListStyle.Unix:
                            // Only Unix listings get this check; other styles pass every non-empty
                            // line to their parser.
                            if (dataRecord.StartsWith("total "))
                            {
                                continue; // the listing's "total N" summary line, no entry
                            }
                            fileDetail = ParseFileDetailFromUnixStyleRecord(dataRecord);
                            break;
                        case FileListStyle.Windows:
                            fileDetail = ParseFileDetailFromWindowsStyleRecord(dataRecord);
                            break;
                        case FileListStyle.IED:
                            fileDetail = ParseFileDetailFromIEDStyleRecord(dataRecord);
                            break;
                        case FileListStyle.NewIED:
                            fileDetail = ParseFileDetailFromNewIEDStyleRecord(dataRecord);
                            break;
                        
                    }
                    list.Add(fileDetail);
                }
            }
            return list.ToArray();
        }
    }
}
