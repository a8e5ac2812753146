using System;
using System.IO;
using System.Diagnostics;
using TigerSwLoadUtils.Logging.Helpers;
using TigerSwLoadUtils.Logging.Interfaces;
using TigerSwLoadUtils.Logging.LogEvents;
using TigerSwLoadUtils.Lists;

namespace TigerSwLoadUtils.Logging.Loggers {
	/// <summary>
	/// Text file logger.
	/// </summary>
	public class FileLogger : ILogger {
		#region Private methods

		/// <summary>
		/// Logs.
		/// </summary>
		/// <param name="line">Line to log.</param>
		private void Log(string line) {
			// Loggers built with the two-argument constructor have an empty path and throw here on
			// their first event that passes the filter.
			if (String.IsNullOrEmpty(this.LogFilePath)) {
				throw new Exception("File logger can not log because target file path has not been set!");
			}

			FileMode fm;
			// Append keeps earlier runs' lines, and Create makes the file on the first write.
			if (File.Exists(this.LogFilePath)) {
				fm = FileMode.Append;
			}
			else {
				fm = FileMode.Create;
			}

			// The arguments 10 and 500 are passed to GetFileStream along with exclusive
			// FileShare.None, so concurrent writers must wait for the handle.
			FileStream file = IO.StreamUtils.GetFileStream(this.LogFilePath, fm, FileAccess.Write, FileShare.None, 10, 500);
			
			// The file is opened and closed for every line, so each line is on disk once Log
			// returns.
			using (TextWriter tw = new StreamWriter(file)) {
				tw.WriteLine(line);
				tw.Close();
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Logs a log event.
		/// </summary>
		/// <param name="logEvent">Log event to log.</param>
		public void Log(ILogEvent logEvent) {
			//Return if log event type is not logged
			if (logEvent.Type > LogLevel) {
				return;
			}

			//Get and set source
			StackTrace st = new StackTrace();
			// Frame 1 is whoever called Log, and that method's name becomes the source.
			string methodName = st.GetFrame(1).GetMethod().Name;
			logEvent.Source = Helpers.StringFactory.GetSourceString(this.SourceType.ToString(), methodName);

			//Log each subsequent logger
			Log(logEvent.ToString());

			//Add log event to logged events
			LoggedEvents.Add(logEvent);
			 
			//Fire event
			if (Logged != null) {
				Logged(this, new LoggedEventArgs());
			}
		}

		/// <summary>
		/// Get logged events.
		/// </summary>
		/// <param name="logEventType">Log event type.</param>
		/// <returns></returns>
		public SortableBindingList<ILogEvent> GetLoggedEvents(LogEventType logEventType) {
			SortableBindingList<ILogEvent> logEvents = new SortableBindingList<ILogEvent>();
			
			foreach (ILogEvent le in this.LoggedEvents) {
				if (le.Type == logEventType) {
					logEvents.Add(le);
				}
			}

			return logEvents;
		}

		/// <summary>
		/// Gets a string representation of category logger.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return typeof(FileLogger).ToString() + " at log level " + LogLevel.ToString() + ".";
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="logLevel">Log level.</param>
		public FileLogger(string sourceType, LogEventType logLevel) {
			this.SourceType = sourceType;
			this.LogLevel = logLevel;
			// An empty path is stored here; the path setter is private, so a logger built this way
			// cannot write to a file.
			this.LogFilePath = String.Empty;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="logLevel">Log level.</param>
		/// <param name="logFilePath">Log file path.</param>
		public FileLogger(string sourceType, LogEventType logLevel, string logFilePath) {
			this.SourceType = sourceType;
			this.LogLevel = logLevel;
			this.LogFilePath = logFilePath;
		}

		#endregion

		#region ILogger

		/// <summary>
		/// Event fired when event is logged.
		/// </summary>
		public event EventHandler Logged;
		/// <summary>
		/// Gets logger type.
		/// </summary>
		public LoggerType Type {
			get { return LoggerType.FileLogger; }
		}

		/// <summary>
		/// Gets or sets log level.
		/// </summary>
		public LogEventType LogLevel {
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets source type.
		/// </summary>
		public string SourceType {
			get;
			private set;
		}
		private SortableBindingList<ILogEvent> _logEvents = new SortableBindingList<ILogEvent>();
		/// <summary>
		/// Gets and sets logged events.
		/// </summary>
		public SortableBindingList<ILogEvent> LoggedEvents {
			get {
				return _logEvents;
			}
			set {
				_logEvents = value;
			}
		}

		/// <summary>
		/// Gets and sets log file path.
		/// </summary>
		public string LogFilePath {
			get;
			private set;
		}

		#endregion
	}
}
