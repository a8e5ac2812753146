/*
 * Models one protocol line made of a timestamp, a type and a description or progress value, with
 * '#' before each part. ToString writes a line in the layout ParseLine reads, so Client can send
 * what Server and Client parse back. Parsing throws on any malformed part, and both readers catch
 * that and skip the line.
 */
using System;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Enumerations;
using Type = DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Enumerations.Type;

using System.Globalization;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Objects
{
    public class Message
    {
        #region Constants

        private const char SEPARATOR = '#';
        private const int MINIMUM_PIECES = 3;
        private const String TIMESTAMP_FORMAT = "yyyy-MM-dd HH:mm:ss";
        private const String DATE_FORMAT = "yyyy-MM-dd";
        private const String TIME_FORMAT = "HH:mm:ss";

        #endregion

        #region Properties
        
        public DateTime Timestamp { get; private set; }
        /// <summary>
        /// Invariant culture keeps the digits and separators the same on every machine, matching
        /// the format ParseLine expects.
        /// </summary>
        public String TimestampAsString { get { return Timestamp.ToString(TIMESTAMP_FORMAT, CultureInfo.InvariantCulture); } }

        public Type Type { get; private set; }
        public String TypeAsString { get { return Type.ToString();} }

        public String Description { get; private set; }

        public Boolean IsProgress 
        {
            get
            {
                switch (Type)
                {
                    case Type.PROGRESS:
                        return true;
                }

                return false;
            }
        }
        public Int32 Progress { get; private set; }

        #endregion

        #region Contructors

        /// <summary>
        /// The timestamp is the current time converted to UTC.
        /// </summary>
        public Message(Type type)
        {
            Type = type;
            Timestamp = DateTime.Now.ToUniversalTime();
        }

        public Message(String line)
        {
            ParseLine(line);
        }

        #endregion

        #region Private Methods

        private void ParseLine(String line)
        {
            // This exact text sets only Type; Timestamp, Description and Progress keep their
            // defaults.
            if (line == "421 Update mode.")
            {
                Type = Type.UPDATE_MODE;
            }
            else
            {
                // A date, a time and a type are the least a line needs, and RemoveEmptyEntries
                // ignores a leading '#' or two '#' in a row.
                string[] pieces = line.Split(new Char[] { SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);

                if (pieces.Length < MINIMUM_PIECES)
                    throw new Exception(String.Format("Line {0} does not contain enough pieces. Expecting at least {1} pieces.", line, MINIMUM_PIECES));

                // ToString puts a space before each '#', so that space ends up at the end of the
                // piece before it; only trailing spaces are removed, and leading ones stay.
                string[] cleanedPieces = RemoveSpaces(pieces);

                String timeStampString = String.Format("{0} {1}", cleanedPieces[0], cleanedPieces[1]);
                Timestamp = DateTime.ParseExact(timeStampString, TIMESTAMP_FORMAT, CultureInfo.InvariantCulture);

                // Enum.Parse is case-sensitive and throws on a name that is not in the
                // enumeration.
                Type = (Type)Enum.Parse(typeof(Type), cleanedPieces[2]);

                // A type not listed here is accepted with no fourth piece, and Description and
                // Progress keep their defaults.
                switch (Type)
                {
                    case Type.INFO:
                    case Type.WARNING:
                    case Type.ERROR:
                    case Type.CRITICAL:
                    case Type.READY:
                        if (cleanedPieces.Length < 4)
                            throw new Exception(String.Format("Line {0} does not contain fourth piece.", line));

                        // Only the fourth piece is used, so any text after another '#' in a
                        // description is dropped.
                        Description = cleanedPieces[3];
                        break;

                    case Type.PROGRESS:
                        if (cleanedPieces.Length < 4)
                            throw new Exception(String.Format("Line {0} does not contain fourth piece.", line));

                        // Int32.Parse throws if the fourth piece is not an integer, which fails
                        // the whole line.
                        Progress = Int32.Parse(cleanedPieces[3]);
                        Description = Progress.ToString();
                        break;
                }
            }
        }

        private string[] RemoveSpaces(string[] pieces)
        {
            string[] cleanedPieces = new string[pieces.Length];
            for (int i = 0; i < pieces.Length; i++)
                cleanedPieces[i] = pieces[i].TrimEnd(' ');

            return cleanedPieces;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gives '#', the date, a space, '#', the time, then a space, '#' and the type name. The
        /// listed types add a space, '#' and the description, and PROGRESS adds the progress number
        /// the same way.
        /// </summary>
        public override string ToString()
        {
            string lineString = string.Empty;

            // Add timestamp pieces
            lineString += string.Format("{0}{1} {2}{3}", SEPARATOR.ToString(), Timestamp.ToString(DATE_FORMAT, CultureInfo.InvariantCulture), SEPARATOR.ToString(), Timestamp.ToString(TIME_FORMAT, CultureInfo.InvariantCulture));

            // Add type piece
            lineString += string.Format(" {0}{1}", SEPARATOR.ToString(), Type.ToString());

            // Add description or progress piece
            switch (Type)
            {
                case Type.INFO:
                case Type.WARNING:
                case Type.ERROR:
                case Type.CRITICAL:
                case Type.READY:
                    lineString += string.Format(" {0}{1}", SEPARATOR.ToString(), Description);
                    break;

                case Type.PROGRESS:
                    lineString += string.Format(" {0}{1}", SEPARATOR.ToString(), Progress.ToString());
                    break;
            }

            return lineString;
        }

        #endregion
    }
}
