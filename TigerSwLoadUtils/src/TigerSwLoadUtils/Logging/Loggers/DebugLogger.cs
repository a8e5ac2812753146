using System;
using System.Diagnostics;
using TigerSwLoadUtils.Logging.Helpers;
using TigerSwLoadUtils.Logging.Interfaces;
using TigerSwLoadUtils.Logging.LogEvents;
using TigerSwLoadUtils.Lists;
using TigerSwLoadUtils.IO;

namespace TigerSwLoadUtils.Logging.Loggers {
	/// <summary>
	/// Debug logger.
	/// </summary>
	public class DebugLogger : ILogger {
		#region Private methods

		/// <summary>
		/// Logs.
		/// </summary>
		/// <param name="line">Line to log.</param>
		private void Log(string line) {
			Debug.WriteLine(line);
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
			// Frame 1 is the method that called Log, so a wrapper such as LoggerReporter appears
			// as the source.
			string methodName = st.GetFrame(1).GetMethod().Name;
			logEvent.Source = Helpers.StringFactory.GetSourceString(this.SourceType.ToString(), methodName);

			//Log each subsequent logger
			Log(logEvent.ToString());

			//Add log event to logged events
			LoggedEvents.Add(logEvent);

			//Fire event
			if (Logged != null) {
				// Handlers run on the logging thread before Log returns.
				Logged(this, new LoggedEventArgs());
			}
		}

		/// <summary>
		/// Get logged events.
		/// </summary>
		/// <param name="logEventType">Log event type.</param>
		/// <returns></returns>
		public SortableBindingList<ILogEvent> GetLoggedEvents(LogEventType logEventType) {
			// The result is a filtered copy; the stored list itself is not changed.
			SortableBindingList<ILogEvent> logEvents = new SortableBindingList<ILogEvent>();

			foreach (ILogEvent le in this.LoggedEvents) {
				if (le.Type == logEventType) {
					logEvents.Add(le);
				}
			}

			return logEvents;
		}

		/// <summary>
		/// Gets.string that represents category logger.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return typeof(DebugLogger).ToString() + " at log level " + LogLevel.ToString() + ".";
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sourceType">Source type.</param>
		/// <param name="logLevel">Log level.</param>
		public DebugLogger(string sourceType, LogEventType logLevel) {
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
			get { return LoggerType.DebugLogger; }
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
			// A new list replaces all the history held so far.
			set {
				_logEvents = value;
			}
		}

		#endregion
	}
}
