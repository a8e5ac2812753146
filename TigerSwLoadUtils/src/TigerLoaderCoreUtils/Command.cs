using System;
using System.Collections.Generic;
using System.Text;

namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// One script command line: the command name followed by its arguments, separated by
    /// white space. A double-quoted argument keeps its spaces.
    /// </summary>
    public class Command
    {
        private string m_commandName = string.Empty;
        private List<string> m_arguments = new List<string>();
        private bool m_selected = true;

        public Command(string commandLine)
        {
            try
            {
                List<string> pieces = new List<string>();
                StringBuilder piece = new StringBuilder();
                bool quoted = false;
                bool pieceStarted = false;

                foreach (char c in commandLine.Trim())
                {
                    if (c == '"')
                    {
                        quoted = !quoted;
                        pieceStarted = true;
                    }
                    else if (char.IsWhiteSpace(c) && !quoted)
                    {
                        if (pieceStarted)
                        {
                            pieces.Add(piece.ToString());
                            piece.Length = 0;
                            pieceStarted = false;
                        }
                    }
                    else
                    {
                        piece.Append(c);
                        pieceStarted = true;
                    }
                }

                if (quoted)
                {
                    throw new Exception("Closing quotation mark missing.");
                }

                if (pieceStarted)
                {
                    pieces.Add(piece.ToString());
                }

                if (pieces.Count == 0)
                {
                    throw new Exception("Command name missing.");
                }

                m_commandName = pieces[0];
                pieces.RemoveAt(0);
                m_arguments = pieces;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to parse command " + commandLine + ". " + ex.Message);
            }
        }

        #region PROPERTIES

        public string CommandName
        {
            get
            {
                return m_commandName;
            }
        }

        public List<string> Arguments
        {
            get
            {
                return m_arguments;
            }
        }

        /// <summary>
        /// The command line built from the name and the current arguments; an argument that is
        /// empty or holds white space is written in double quotes.
        /// </summary>
        public string FullCommandLine
        {
            get
            {
                StringBuilder sb = new StringBuilder(m_commandName);

                foreach (string argument in m_arguments)
                {
                    bool quote = argument.Length == 0 || argument.IndexOfAny(new char[] { ' ', '\t' }) != -1;
                    sb.Append(quote ? " \"" + argument + "\"" : " " + argument);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Only selected commands are written when a script is saved.
        /// </summary>
        public bool Selected
        {
            get
            {
                return m_selected;
            }
            set
            {
                m_selected = value;
            }
        }

        /// <summary>
        /// The supported command of the same name, from InfoManager.
        /// </summary>
        public SupportedCommand SupportedCmd
        {
            get
            {
                return InfoManager.GetSupportedCommand(m_commandName);
            }
        }

        #endregion
    }
}
