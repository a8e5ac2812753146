using System;
using System.Diagnostics;
using TigerSwLoadUtils.Logging.Helpers;
using TigerSwLoadUtils.Logging.Interfaces;
using TigerSwLoadUtils.Logging.LogEvents;
using TigerSwLoadUtils.Lists;
using TigerSwLoadUtils.IO;

namespace TigerSwLoadUtils.Logging.Loggers {
	/// <summary>
	/// Command line logger.
	/// </summary>
	public class CommandLineLogger : ILogger {
		#region Private methods

		/// <summary>
		/// Logs.
		/// </summary>
		/// <param name="line">Line to log.</param>
		private void Log(string line) {
			Console.WriteLine(line);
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
			// Frame 1 is the direct caller of Log; when called through LoggerReporter, the source
			// names the reporter method, not the original caller.
			string methodName = st.GetFrame(1).GetMethod().Name;
			logEvent.Source = Helpers.StringFactory.GetSourceString(this.SourceType.ToString(), methodName);

			//Log each subsequent logger
			Log(logEvent.ToString());

			//Add log event to logged events
			LoggedEvents.Add(logEvent);

			//Fire event
			if (Logged != null) {
				// Subscribers run synchronously after the line is written and the event is stored.
				Logged(this, new LoggedEventArgs());
			}
		}

		/// <summary>
		/// Get logged events.
		/// </summary>
		/// <param name="logEventType">Log event type.</param>
		/// <returns></returns>
		public SortableBindingList<ILogEvent> GetLoggedEvents(LogEventType logEventType) {
			// Returns a new list, so changes to it do not alter LoggedEvents.
			SortableBindingList<ILogEvent> logEvents = new SortableBindingList<ILogEvent>();

			foreach (ILogEvent le in this.LoggedEvents) {
				if (le.Type == logEventType) {
					logEvents.Add(le);
				}
			}

			return logEvents;
		}

		/// <summary>
		/// Gets a string that represents the command line logger.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return typeof(CommandLineLogger).ToString() + " at log level " + LogLevel.ToString() + ".";
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="logLevel">Log level.</param>
		public CommandLineLogger(string sourceType, LogEventType logLevel) {
			this.SourceType = sourceType;
			this.LogLevel = logLevel;
		}

		#endregion

		#region ILogger members

		/// <summary>
		/// Event fired when event is logged.
		/// </summary>
		public event EventHandler Logged;
		/// <summary>
		/// Gets logger type.
		/// </summary>
		public LoggerType Type {
			get { return LoggerType.CommandLineLogger; }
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
			// Replacing the list drops every event logged before, and later logging adds to the
			// new list.
			set {
				_logEvents = value;
			}
		}

		#endregion
	}
}
