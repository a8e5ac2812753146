/*
 * Loads the command definitions embedded in the assembly as XML into a Hashtable keyed by
 * CommandEnum, and returns the command text for an enum value. The table is built on the first
 * read of Commands. GetCmd reads through that property, so the first GetCmd call triggers the
 * load. Assigning Commands replaces the table, and assigning null makes the next read reload it
 * from the resource.
 */
namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Managers
{
    using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Objects;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml.Serialization;

    /// <summary>
    /// Static class for retrieving supported FTP commands.
    /// </summary>
    public static class CommandManager
    {
        #region CLASS_DATA_MEMBERS

        /// <summary>
        /// Null until it is first loaded or assigned. Keys are CommandEnum values and values are
        /// Command objects.
        /// </summary>
        private static Hashtable _commands;

        #endregion CLASS_DATA_MEMBERS

        #region PRIVATE

        /// <summary>
        /// Deserializes FTP command XML to objects.
        /// </summary>
        private static void DeserializeFromXML()
        {
            // Declared outside the try so the finally block can close it whether deserialization
            // succeeds or fails.
            TextReader reader = null;

            try
            {
                // The name must match the embedded file's full manifest resource name. If it does
                // not, the stream is null, the StreamReader constructor throws, and the catch
                // below wraps that exception.
                Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Definitions.Commands.xml");
                reader = new StreamReader(xmlStream);

                XmlSerializer serializer = new XmlSerializer(typeof(List<Command>));
                List<Command> commands = (List<Command>)serializer.Deserialize(reader);

                _commands = new Hashtable();
                foreach (Command command in commands)
                {
                    // Hashtable.Add throws on a duplicate key, so two XML entries with the same
                    // Enumeration attribute make the whole load fail.
                    _commands.Add(command.Enumeration, command);
                }
            }
            catch (Exception ex)
            {
                // Every failure here, whether a missing resource, bad XML or a duplicate key,
                // surfaces as this generic Exception with the cause kept as InnerException.
                throw new Exception("Failed to deserialize commands from XML.", ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        #endregion PRIVATE

        #region INTERNAL

        /// <summary>
        /// Gets actual value of FTP command, with trailing line break.
        /// </summary>
        /// <param name="enumeration">Enumeration representing requested command.</param>
        /// <returns>Actual value of FTP command, with trailing line break.</returns>
        public static string GetCmd(DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.Communication.Helpers.FTP.Enumerations.CommandEnum enumeration)
        {
            // Reading through the property rather than the field makes sure the table is loaded
            // before the lookup.
            if (Commands.ContainsKey(enumeration))
            {
                Command command = (Command)Commands[enumeration];
                return command.Cmd;
            }
            else
            {
                // An enum value with no XML entry is treated as an error rather than an empty
                // result, and the message carries the value's name.
                throw new Exception(String.Format("{0} enumeration not found from commands!", enumeration.ToString()));
            }
        }

        #endregion INTERNAL

        #region PUBLIC

        #region PROPERTY_INTERFACE

        /// <summary>
        /// Gets supported commands.
        /// </summary>
        public static Hashtable Commands
        {
            get
            {
                if (_commands == null)
                {
                    DeserializeFromXML();
                }

                return _commands;
            }
            set
            {
                _commands = value;
            }
        }

        #endregion PROPERTY_INTERFACE

        #endregion PUBLIC
    }
}
