/*
 * Maps each LoggerType value to the logger class that implements it, so a LoggerType can be turned
 * into a System.Type; any value other than the three handled below throws.
 */
using System;

namespace TigerSwLoadUtils.Logging.Loggers {
	/// <summary>
	/// Logger types.
	/// </summary>
	internal class LoggerTypes {
		#region Private methods

		/// <summary>
		/// Gets type.
		/// </summary>
		/// <param name="loggerType">Logger type.</param>
		/// <returns></returns>
		internal static Type GetType(LoggerType loggerType) {
			if (loggerType == LoggerType.DebugLogger) {
				return typeof(DebugLogger);
			}
			else if (loggerType == LoggerType.CommandLineLogger) {
				return typeof(CommandLineLogger);
			}
			else if (loggerType == LoggerType.FileLogger) {
				return typeof(FileLogger);
			}
			else {
				// Reached by any LoggerType value other than the three checked above.
				throw new ArgumentNullException("LoggerType can not be null!");
			}
		}

		#endregion
	}
}
