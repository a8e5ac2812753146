using System;
using System.Drawing;
using TigerSwLoadUtils.Logging.Helpers;

namespace TigerSwLoadUtils.Logging.LogEvents {
	/// <summary>
	/// Warning log event.
	/// </summary>
	public class WarningLogEvent : Interfaces.ILogEvent {
		#region Private member variables

		private DateTime _timestamp;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="description">Description.</param>
		public WarningLogEvent(string description) {
			// Timestamp is set through its property so that LogEventTimestamp is built from the
			// same instant.
			Timestamp = DateTime.Now;
			Description = description;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="description">Description.</param>
		/// <param name="exception">Exception.</param>
		public WarningLogEvent(string description, Exception exception) {
			Timestamp = DateTime.Now;
			Description = description;
			Exception = exception;
		}

		#endregion

		#region ILogEvent members

		/// <summary>
		/// Gets the log event type.
		/// </summary>
		public LogEventType Type {
			get { return LogEventType.WARNING; }
		}

		/// <summary>
		/// Gets or sets timestamp.
		/// </summary>
		public DateTime Timestamp {
			get { return _timestamp; }
			set {
				_timestamp = value;
				// Keeps LogEventTimestamp in step with Timestamp; any new way of setting
				// _timestamp must rebuild it as well.
				this.LogEventTimestamp = new LogEventTimestamp(this.Timestamp);
			}
		}

		/// <summary>
		/// Gets log event timestamp.
		/// </summary>
		public LogEventTimestamp LogEventTimestamp {
			get;
			private set;
		}

		/// <summary>
		/// Gets description.
		/// </summary>
		public string Description {
			get;
			private set;
		}

		/// <summary>
		/// Gets exception.
		/// </summary>
		public Exception Exception {
			get;
			private set;
		}

		/// <summary>
		/// Gets image.
		/// </summary>
		public Bitmap Image {
			get {
				return Properties.Resources.WarningLogEventImage;
			}
		}

		/// <summary>
		/// Gets or sets source.
		/// </summary>
		public string Source {
			// Left empty by the constructors; a logger fills it in when the event is logged, so
			// ToString shows an empty source before then.
			get;
			set;
		}

		/// <summary>
		/// Gets the log event a string.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// Only the exception message is appended, not the stack trace or inner exceptions.
			string str = StringFactory.GetTimestampString(Timestamp) + " " + Type + " event from " + Source + " : " + Description;
			if (Exception != null) {
				str = str + " Exception message: " + Exception.Message;
			}

			return str;
		}

		#endregion
	}
}
