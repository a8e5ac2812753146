/*
 * Turns the raw text of an FTP directory listing into an array of FileDetail entries.
 * GetFileDetails splits the text on '\n' and calls GuessFileListStyle once, so every line is
 * parsed with the same format: Unix, Windows or IED. Each non-empty line then goes to the matching
 * record parser, and "." and ".." entries are dropped. The parsers throw on any line that does not
 * fit their layout, and the exception aborts the whole listing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;

namespace FTPSUtils.Utils
{
    internal static class FileDetailParser
    {

        #region Constants

        /// <summary>
        /// Has no year field; the Unix parser also accepts IEDDATEFORMAT for servers that print a
        /// numeric date in that column.
        /// </summary>
        private const string UNIXDATEFORMAT = "MMM d HH:mm";
        /// <summary>
        /// Two-digit month-day-year with a 12-hour clock and an AM/PM suffix joined to the minutes,
        /// as in "08:05PM".
        /// </summary>
        private const string WINDOWSDATEFORMAT = "MM-dd-yy hh:mmtt";
        /// <summary>
        /// Day-first date with a 24-hour clock and seconds; used by the IED parser and as the
        /// second format tried for Unix lines.
        /// </summary>
        private const string IEDDATEFORMAT = "dd/MM/yy HH:mm:ss";
        #endregion

        #region Methods

        /// <summary>
        /// Expects a record laid out as date, time, then either "&lt;DIR&gt;" or a size, then the
        /// name. No size is kept for Windows entries.
        /// </summary>
        private static FileDetail ParseFileDetailFromWindowsStyleRecord(string dataRecord)
        {
            //cut-off leading and trailing blanks from datarecord

            string trimmedDataRecord = dataRecord.Trim();

            //cut off first 8 characters - this represents date
            //cut off blanks and store data to date
            string datestring = trimmedDataRecord.Substring(0, 8);
            trimmedDataRecord = trimmedDataRecord.Substring(8, trimmedDataRecord.Length - 8).Trim();

            // Takes a fixed 7 characters for the time. Together with the 8-character date this
            // must match WINDOWSDATEFORMAT, or the parse below throws.
            string timestring = trimmedDataRecord.Substring(0, 7);
            trimmedDataRecord = trimmedDataRecord.Substring(7, trimmedDataRecord.Length - 7).Trim();

            DateTime date;
            
            string datetimestring= datestring + " " + timestring;
            if (!DateTime.TryParseExact(datetimestring, WINDOWSDATEFORMAT, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
            {
                throw new Exception(datetimestring + " cannot be converted to DateTime value using date format " + WINDOWSDATEFORMAT);
            }
            #region type
              
            bool isDir;
            // Substring(0, 5) throws if fewer than five characters remain after the time.
            if (trimmedDataRecord.Substring(0, 5) == "<DIR>")
            {
                isDir = true;
                trimmedDataRecord = trimmedDataRecord.Substring(5, trimmedDataRecord.Length - 5).Trim();
            }
            else
            {
                // Drops the size token up to and including the first space, leaving the name,
                // which may contain spaces. If there is no space, IndexOf gives -1, nothing is
                // removed, and the whole remainder becomes the name.
                trimmedDataRecord = trimmedDataRecord.Remove(0, trimmedDataRecord.IndexOf(' ') + 1);
                isDir = false;
            }
            #endregion
            string fileName = trimmedDataRecord;
            return new FileDetail( isDir, date, fileName);
 
        }

        private static FileDetail ParseFileDetailFromUnixStyleRecord(string dataRecord)
        {
            string trimmedDataRecord = dataRecord.Trim();
           
            // Keeps the first nine characters of the permission block as the attribute text; only
            // the first one is inspected.
            string attributesNonCheckedPart = trimmedDataRecord.Substring(0, 9);

            //first attribute letter defines type of file
            const int FIRSTATTIBIDX = 0;
            bool isDir = attributesNonCheckedPart[FIRSTATTIBIDX] == 'd';


            // Skips the ten-character permission block and the separator after it, then trims.
            trimmedDataRecord = trimmedDataRecord.Substring(11).Trim();

            // Discards the field before the owner; the size follows the group.
            CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 0);
            string owner = CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 0);

            string group = CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 0);

            // long.Parse throws if the field after the group is not an integer.
            long size = long.Parse(CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 0), CultureInfo.InvariantCulture);

            // Takes the text up to the first space after index 8, so a date and time like
            // "Dec 14 12:34" or "14/12/26 12:34:56" stays together; the remainder is the file
            // name, which may contain spaces.
            string datestring = CutSubstringFromStringWithTrim(ref trimmedDataRecord, ' ', 9);
            DateTime date;
            
            // AllowInnerWhite lets padded dates such as "Dec  4 12:34" parse. The two formats are
            // tried in array order.
            if (!DateTime.TryParseExact(datestring, new string[] { UNIXDATEFORMAT, IEDDATEFORMAT }, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AllowInnerWhite, out date))
            {
                throw new Exception(datestring + " cannot be converted to DateTime value using date format " + UNIXDATEFORMAT + " or " + IEDDATEFORMAT);
            }
            string fileName = trimmedDataRecord;
            return new FileDetail(attributesNonCheckedPart, owner, group, isDir, date, fileName, size);
           
        }

        /// <summary>
        /// Expects exactly four space-separated tokens: name, size or "&lt;DIR&gt;", date, time. A
        /// name containing a space therefore yields more than four pieces and throws.
        /// </summary>
        private static FileDetail ParseFileDetailFromIEDStyleRecord(string dataRecord)
        {
            string fileName = String.Empty;
            bool isDir = false;
            long size = 0;
            string trimmedDataRecord = dataRecord.Trim();
            //cut-off leading and trailing blanks from datarecord
            string[] items= trimmedDataRecord.Split(new char[] { ' ' });
            List<string> pieces = new List<string>();
            // Repeated spaces produce empty strings from Split; these are skipped so column
            // padding does not count as pieces.
            foreach (string item in items)
            {
                if (!(String.IsNullOrEmpty(item)))
                {
                    pieces.Add(item);
                }
            }
            if (pieces.Count != 4){
                string exceptionString = "Data record contained {0} pieces while expecting 4 pieces!";
                throw new Exception(String.Format(exceptionString,pieces.Count.ToString()));
            }

            fileName = pieces[0];
            if (pieces[1]== "<DIR>"){
                isDir = true;
            }else{
                isDir = false;
                if (!long.TryParse(pieces[1], out size)){
                    throw new Exception(String.Format("{0} is not a valid size (integer)!", pieces[1]));
                }
            }
            string datetimestring = pieces[2] +" " +pieces[3];
            DateTime date;
            if (!DateTime.TryParseExact(datetimestring, IEDDATEFORMAT, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
            {
                throw new Exception(datetimestring + " cannot be converted to DateTime value using date format " + IEDDATEFORMAT);
            }

            return new FileDetail(isDir, date, fileName, size);

        }


        /// <summary>
        /// Picks a style from the first line whose leading characters match, so header lines such
        /// as "total N" are passed over. If no line matches, IED is assumed.
        /// </summary>
        private static FileListStyle GuessFileListStyle(string[] dataRecords)
        {
            foreach (string s in dataRecords)
            {
                // The ten-atom pattern is tested against exactly ten characters, so the whole
                // prefix must be a type letter plus nine permission flags, e.g. "drwxr-xr-x".
                if (s.Length > 10 && Regex.IsMatch(s.Substring(0, 10), "(-|d)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)(-|r)(-|w)(-|x)"))
                {
                    return FileListStyle.Unix;
                }else if (s.Length > 8 && Regex.IsMatch(s.Substring(0, 8), "[0-9][0-9]-[0-9][0-9]-[0-9][0-9]")){
                    return FileListStyle.Windows;
                }

              
            }
            return FileListStyle.IED;
        }

        /// <summary>
        /// Returns the text before the first occurrence of the character at or after startIndex,
        /// and replaces the ref string with the rest, trimmed. Example: "root staff 512 x" returns
        /// "root" and leaves "staff 512 x". If the character is not found, IndexOf gives -1 and
        /// Substring throws.
        /// </summary>
        private static string CutSubstringFromStringWithTrim(ref string trimmedDataRecord, char character,
                                                               int startIndex)
        {
            int spaceIdx = trimmedDataRecord.IndexOf(character, startIndex);
            string substring = trimmedDataRecord.Substring(0, spaceIdx);
            trimmedDataRecord = trimmedDataRecord.Substring(spaceIdx).Trim();
            return substring;
        }

        public static FileDetail[] GetFileDetails(string datastring)
        {
            List<FileDetail> fileDetails = new List<FileDetail>();
            // Lines keep any trailing '\r'; each parser trims its record before reading it.
            string[] dataRecords = datastring.Split(new char[] {'\n'});
            FileListStyle fileListStyle = GuessFileListStyle(dataRecords);
            foreach (string dataRecord in dataRecords)
            {
                if (fileListStyle != FileListStyle.Unknown && dataRecord != "")
                {
                    // Starts as a ".." placeholder so that a style with no case below is filtered
                    // out by the name check rather than added.
                    FileDetail fileDetail = new FileDetail("..");
                    switch (fileListStyle)
                    {
                        case FileListStyle.Unix:
                            if (dataRecord.StartsWith("total "))
                                continue; // the listing's "total N" summary line, no entry
                            fileDetail = ParseFileDetailFromUnixStyleRecord(dataRecord);
                            break;
                        case FileListStyle.Windows:
                            fileDetail = ParseFileDetailFromWindowsStyleRecord(dataRecord);
                            break;
                        case FileListStyle.IED:
                            fileDetail = ParseFileDetailFromIEDStyleRecord(dataRecord);
                            break;
                    }
                    // Removes the current- and parent-directory entries that many servers include
                    // in listings.
                    if (!(fileDetail.Name == "." || fileDetail.Name == "..")){
                        fileDetails.Add(fileDetail);
                    }
                    
                }

            }
            return fileDetails.ToArray();
        }

        #endregion

    }
}
