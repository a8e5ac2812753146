using System;
using System.Windows.Forms;
using System.Collections.Generic;
using TigerSwLoadUtils.Logging.Interfaces;
using TigerSwLoadUtils.Logging.Loggers;
using TigerSwLoadUtils.Logging.LogEvents;
using TigerSwLoadUtils.IO;
using TigerSwLoadUtils.Prompts;

namespace TigerSwLoadUtils.Logging {
	/// <summary>
	/// Logger reporter.
	/// </summary>
	public static class LoggerReporter {
		#region Private methods

		/// <summary>
		/// Promps to send error report.
		/// </summary>
		private static void PromptToSendErrorReport() {
			// Only OK goes on to save and send; Cancel and every other result end the prompt
			// silently.
			DialogResult dr = PromptUtils.SendErrorReportViaEmail();

			switch (dr) {
				case DialogResult.OK:
					break;
				case DialogResult.Cancel:
					return;
				default:
					return;
			}

			//Save log file as xml
			List<FileType> filetypes = new List<FileType>();
			filetypes.Add(new FileType("Log files", "xml"));
			// An empty or null path means the user closed the save dialog, so nothing is saved or
			// sent.
			string filepath = BrowseUtils.BrowseFile(DialogType.Save, filetypes, String.Empty, String.Empty);
			if (String.IsNullOrEmpty(filepath)) {
				return;
			}

			//Save log events to Xml
			LoggingManager.Save(filepath);

			//Create attachment list
			List<string> attachments = new List<string>();
			attachments.Add(filepath);

			// The configuration file is attached only when a path has been set; otherwise the
			// report carries the log alone.
			if (!String.IsNullOrEmpty(LoggerReporter.ConfigurationFilePath)) {
				attachments.Add(LoggerReporter.ConfigurationFilePath);
			}

			//Send log file over email
			LoggingManager.Send(System.Windows.Forms.Application.ProductName, attachments);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Logs event.
		/// </summary>
		/// <param name="logger">Logger that will log the event.</param>
		/// <param name="logEvent">Log event to log.</param>
		public static void LogEvent(ILogger logger, ILogEvent logEvent) {
			// The event is logged before the type check, so an unrecognized event type is still
			// recorded before the exception is thrown.
			logger.Log(logEvent);

			//Report event to user
			string caption = String.Empty;
			MessageBoxIcon icon;

			if (logEvent is InfoLogEvent) {
				caption = "Information";
				icon = MessageBoxIcon.Information;
			}
			else if (logEvent is WarningLogEvent) {
				caption = "Warning";
				icon = MessageBoxIcon.Warning;
			}
			else if (logEvent is ErrorLogEvent) {
				caption = "Error";
				icon = MessageBoxIcon.Error;
			}
			else if (logEvent is FatalLogEvent) {
				// Fatal events share the error icon; only the caption tells them apart.
				caption = "Fatal error";
				icon = MessageBoxIcon.Error;
			}
			else {
				// Debug events fall through to here, so they must go through LogDebug instead.
				throw new Exception("ILogEvent " + logEvent.ToString() + " not recognized.");
			}

			// The dialog is modal and blocks the calling thread until the user presses OK.
			MessageBox.Show(logEvent.Description, caption, MessageBoxButtons.OK, icon);
		}
		/// <summary>
		/// Log debug.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="description">Description.</param>
		public static void LogDebug(ILogger logger, string description) {
			logger.Log(new DebugLogEvent(description));
			// Debug events are always logged, but they are shown to the user only when ReportDebug
			// is true.
			if(LoggerReporter.ReportDebug) {
				MessageBox.Show(description, "Debug", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		/// <summary>
		/// Log info.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="description">Description.</param>
		public static void LogInfo(ILogger logger, string description) {
			logger.Log(new InfoLogEvent(description));
			MessageBox.Show(description, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Log warning.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="description">Description log.</param>
		public static void LogWarning(ILogger logger, string description) {
			logger.Log(new WarningLogEvent(description));
			MessageBox.Show(description, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Log warning.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="description">Description.</param>
		/// <param name="exc">Exception.</param>
		public static void LogWarning(ILogger logger, string description, Exception exc) {
			logger.Log(new WarningLogEvent(description, exc));
			MessageBox.Show(description, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Log error.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="description">Description log.</param>
		public static void LogError(ILogger logger, string description) {
			logger.Log(new ErrorLogEvent(description));
			MessageBox.Show(description, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			// Error and fatal logging always ask about an error report after the message box is
			// closed.
			LoggerReporter.PromptToSendErrorReport();
		}

		/// <summary>
		/// Log error.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="description">Description.</param>
		/// <param name="exc">Exception.</param>
		public static void LogError(ILogger logger, string description, Exception exc) {
			logger.Log(new ErrorLogEvent(description, exc));
			MessageBox.Show(description, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			LoggerReporter.PromptToSendErrorReport();
		}

		/// <summary>
		/// Log fatal.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="description">Description.</param>
		public static void LogFatal(ILogger logger, string description) {
			logger.Log(new FatalLogEvent(description));
			MessageBox.Show(description, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			LoggerReporter.PromptToSendErrorReport();
		}

		/// <summary>
		/// Log fatal.
		/// </summary>
		/// <param name="logger">Logger.</param>
		/// <param name="description">Description.</param>
		/// <param name="exc">Exception.</param>
		public static void LogFatal(ILogger logger, string description, Exception exc) {
			logger.Log(new FatalLogEvent(description, exc));
			MessageBox.Show(description, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			LoggerReporter.PromptToSendErrorReport();
		}

		#endregion

		#region Static properties

		/// <summary>
		/// Gets and sets report debug.
		/// </summary>
		public static bool ReportDebug {
			get;
			set;
		}
		
		/// <summary>
		/// Gets and sets configuration file path.
		/// </summary>
		public static string ConfigurationFilePath {
			get;
			set;
		}

		#endregion
	}
}
