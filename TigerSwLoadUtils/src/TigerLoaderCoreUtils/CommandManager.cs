using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Turns the command lines of a script's swload section into Commands in a BindingList.
    /// </summary>
    public class CommandManager
    {
        private BindingList<Command> m_commands = new BindingList<Command>();

        public CommandManager(List<string> commandLines)
        {
            foreach (string commandLine in commandLines)
            {
                m_commands.Add(new Command(commandLine));
            }
        }

        public BindingList<Command> Commands
        {
            get
            {
                return m_commands;
            }
        }
    }
}
