using System;
using System.Collections;
using System.Text;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP
{
    using System;
    using System.Collections;
    using System.Text;

    /// <summary>
    /// Class wrapping to FTP server path representation.
    /// </summary>
    internal class ServerPath
    {
        /// <summary>
        /// Holds directory names with the deepest on top. Enumerating a Stack yields the top first,
        /// and ToString relies on that order.
        /// </summary>
        private Stack _current = new Stack();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Object"></see> class.
        /// </summary>
        public ServerPath(string parent, string self, char[] separator)
        {
            this.SelfRef = self;
            this.ParentRef = parent;
            this.Separator = separator;
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ServerPath(string initial)
            : this("..", ".", new char[] { '/' })
        {
            // Starts at the root with ".." as parent, "." as self and '/' as separator, then
            // applies the initial path relative to the root.
            this.Change(initial);
        }

        /// <summary>
        /// Change current working directory on FTP server.
        /// </summary>
        /// <param name="path">Directory change string.</param>
        public void Change(string path)
        {
            // A leading separator makes the path absolute, so the stack is emptied before the
            // parts are applied.
            if (path.StartsWith(new string(this.Separator)))
            {
                _current.Clear();
            }

            // Empty entries are dropped, so repeated or trailing separators act as one: "a//b/"
            // applies like "a/b".
            string[] parts = path.Split(this.Separator, StringSplitOptions.RemoveEmptyEntries);

            foreach (string part in parts)
            {
                if (part == this.ParentRef)
                {
                    // A parent reference at the root is ignored, so "/.." stays at the root.
                    if (_current.Count >= 1)
                    {
                        _current.Pop();
                    }
                }
                else if (part != this.SelfRef)
                {
                    // Any other name is pushed as given, with no check that the directory exists
                    // on the server.
                    _current.Push(part);
                }
            }
        }

        /// <summary>
        /// Returns combination of current working directory and given path. Current working directory
        /// is not changed during this method call.
        /// </summary>
        /// <param name="path">Path to be combined with current working directory.</param>
        /// <returns>Combined path.</returns>
        public string Combine(string path)
        {
            Stack current = (Stack)_current.Clone();
            this.Change(path);
            string combination = this.ToString();
            _current = current;

            return combination;
        }

        /// <summary>
        /// Get current working directory.
        /// </summary>
        /// <returns>Current working directory.</returns>
        public override string ToString()
        {
            // The root is returned as the bare separator, "/".
            if (_current.Count == 0)
            {
                return new string(this.Separator);
            }

            StringBuilder path = new StringBuilder(64);
            foreach (object current in _current)
            {
                // Each name goes in at the front, so walking from the top down builds the path
                // root first. For a stack holding c, b, a from the top, the result is "/a/b/c"
                // before trimming.
                path.Insert(0, current);
                path.Insert(0, this.Separator);
            }

            if (path.ToString().StartsWith(new string(this.Separator)))
            {
                // The leading separator is removed, so every path except the root comes back
                // relative-looking, e.g. "a/b/c". Only one character is removed, which assumes a
                // one-character separator.
                path.Remove(0, 1);
            }

            return path.ToString();
        }

        public string SelfRef { get; set; }

        public string ParentRef { get; set; }

        public char[] Separator { get; set; }
    }
}
