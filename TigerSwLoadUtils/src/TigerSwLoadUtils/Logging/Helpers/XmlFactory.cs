/*
 * Converts loggers and their events to and from an XML document laid out as
 * Log/ILoggers/ILogger/ILogEvents/ILogEvent. Event fields are stored as attributes, with an
 * optional Exception child element. ConvertToXmlData walks each logger and calls FillXmlData for
 * each event. ConvertToILoggers goes the other way, rebuilding loggers through LoggerFactory and
 * events through ConvertToILogEvent and LogEventFactory. The round trip does not keep everything:
 * stack trace, target site and exception data are written but never read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using TigerSwLoadUtils.Lists;
using TigerSwLoadUtils.Logging.Interfaces;
using TigerSwLoadUtils.Logging.LogEvents;
using TigerSwLoadUtils.Logging.Loggers;

namespace TigerSwLoadUtils.Logging.Helpers
{
    internal class XmlFactory
    {
        /// <summary>
        /// Element and attribute names of the XML layout. The XPath strings in ConvertToILoggers
        /// spell some of these names out again, so renaming one means changing both places.
        /// </summary>
        private const string LOG = "Log";
        private const string ILOGGERS = "ILoggers";
        private const string ILOGGER = "ILogger";
        private const string TYPE = "Type";
        private const string LOGLEVEL = "LogLevel";
        private const string SOURCETYPE = "SourceType";
        private const string ILOGEVENTS = "ILogEvents";
        private const string ILOGEVENT = "ILogEvent";
        private const string TIMESTAMP = "Timestamp";
        private const string DESCRIPTION = "Description";
        private const string EXCEPTION = "Exception";
        private const string MESSAGE = "Message";
        private const string SOURCE = "Source";
        private const string TARGETSITE = "TargetSite";
        private const string DATAS = "Datas";
        private const string DATA = "Data";
        private const string KEY = "Key";
        private const string VALUE = "Value";
        private const string STACKTRACE = "StackTrace";

        /// <summary>
        /// Writes one event's Type, Timestamp, Description and Source as attributes of xmlElement.
        /// If the event carries an exception, it appends an Exception child element, and
        /// xmlDocument is used only to create the new elements.
        /// </summary>
        internal static void FillXmlData(ILogEvent loggedEvent, ref XmlElement xmlElement, ref XmlDocument xmlDocument)
        {
            xmlElement.SetAttribute(TYPE, loggedEvent.Type.ToString());
            // Uses LogEventTimestamp.ToString, which formats with the invariant culture in the
            // pattern that ConvertToILogEvent parses back.
            xmlElement.SetAttribute(TIMESTAMP, loggedEvent.LogEventTimestamp.ToString());
            xmlElement.SetAttribute(DESCRIPTION, loggedEvent.Description);
            xmlElement.SetAttribute(SOURCE, loggedEvent.Source);
            if (loggedEvent.Exception != null)
            {
                XmlElement exceptionElement = xmlDocument.CreateElement(EXCEPTION);
                exceptionElement.SetAttribute(MESSAGE, loggedEvent.Exception.Message);
                // The optional exception parts are written only when present, so a reader must
                // treat those attributes as possibly missing. Message is always written.
                if (!string.IsNullOrEmpty(loggedEvent.Exception.Source))
                {
                    exceptionElement.SetAttribute(SOURCE, loggedEvent.Exception.Source);
                }
                if (null != loggedEvent.Exception.TargetSite)
                {
                    exceptionElement.SetAttribute(TARGETSITE, loggedEvent.Exception.TargetSite.ToString());
                }
                if (!string.IsNullOrEmpty(loggedEvent.Exception.StackTrace))
                {
                    exceptionElement.SetAttribute(STACKTRACE, loggedEvent.Exception.StackTrace);
                }
                // Each entry of Exception.Data becomes a Data element whose Key and Value
                // attributes hold ToString text. A null key or value is left out.
                if (null != loggedEvent.Exception.Data && loggedEvent.Exception.Data.Count > 0)
                {
                    XmlElement datasElement = xmlDocument.CreateElement(DATAS);
                    foreach (DictionaryEntry item in loggedEvent.Exception.Data)
                    {
                        XmlElement dataElement = xmlDocument.CreateElement(DATA);
                        if (null != item.Key)
                        {
                            dataElement.SetAttribute(KEY, item.Key.ToString());
                        }
                        if (null != item.Value)
                        {
                            dataElement.SetAttribute(VALUE, item.Value.ToString());
                        }
                        datasElement.AppendChild(dataElement);
                    }
                    exceptionElement.AppendChild(datasElement);
                }
                xmlElement.AppendChild(exceptionElement);
            }
        }

        /// <summary>
        /// Rebuilds one event from an ILogEvent node, where the Type attribute chooses the concrete
        /// class. The Type, Timestamp, Description and Source attributes must exist, because a
        /// missing one makes the indexer return null and the .Value access then throws. A Type that
        /// is not an enum name makes Enum.Parse throw.
        /// </summary>
        internal static ILogEvent ConvertToILogEvent(XmlNode node)
        {
            LogEventType logEventType = (LogEventType)Enum.Parse(typeof(LogEventType), node.Attributes[TYPE].Value);
            Type type = LogEventTypes.GetType(logEventType);
            DateTime timestamp;
            // The result of TryParseExact is ignored. A timestamp that does not match the format
            // leaves DateTime.MinValue, and that value is later stored on the event.
            DateTime.TryParseExact(node.Attributes[TIMESTAMP].Value, LogEventTimestampFormat.Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out timestamp);
            string description = node.Attributes[DESCRIPTION].Value;
            string source = node.Attributes[SOURCE].Value;
            Exception exception = null;
            XmlNode exceptionNode = node.SelectSingleNode(EXCEPTION);
            if (null != exceptionNode)
            {
                // Only the message and the optional source are restored. The rebuilt Exception has
                // no stack trace, target site or data.
                exception = new Exception(exceptionNode.Attributes[MESSAGE].Value);
                if (null != exceptionNode.Attributes[SOURCE])
                {
                    exception.Source = exceptionNode.Attributes[SOURCE].Value;
                }
            }

            ILogEvent result = null;
            // Events stored without an exception use the single-string constructor, which is the
            // only constructor InfoLogEvent has.
            if (null == exception)
            {
                result = LogEventFactory.CreateInstance(type, description);
            }
            else
            {
                result = LogEventFactory.CreateInstance(type, description, exception);
            }

            // Event constructors stamp DateTime.Now, so the stored time has to be assigned
            // afterwards. The Timestamp setter also renews LogEventTimestamp.
            result.Timestamp = timestamp;
            result.Source = source;

            return result;
        }

        /// <summary>
        /// Builds a new document with one ILogger element per logger. Each holds its Type, LogLevel
        /// and SourceType and an ILogEvents list in the logger's event order. An empty list of
        /// loggers gives an empty ILoggers element.
        /// </summary>
        internal static XmlDocument ConvertToXmlData(List<ILogger> loggers)
        {
            XmlDocument document = new XmlDocument();
            XmlElement logElement = document.CreateElement(LOG);
            XmlElement iloggersElement = document.CreateElement(ILOGGERS);
            foreach (ILogger logger in loggers)
            {
                XmlElement iloggerElement = document.CreateElement(ILOGGER);
                iloggerElement.SetAttribute(TYPE, logger.Type.ToString());
                iloggerElement.SetAttribute(LOGLEVEL, logger.LogLevel.ToString());
                iloggerElement.SetAttribute(SOURCETYPE, logger.SourceType.ToString());
                XmlElement ilogeventsElement = document.CreateElement(ILOGEVENTS);
                foreach (ILogEvent logEvent in logger.LoggedEvents)
                {
                    XmlElement ilogeventElement = document.CreateElement(ILOGEVENT);
                    FillXmlData(logEvent, ref ilogeventElement, ref document);
                    ilogeventsElement.AppendChild(ilogeventElement);
                }
                iloggerElement.AppendChild(ilogeventsElement);
                iloggersElement.AppendChild(iloggerElement);
            }
            logElement.AppendChild(iloggersElement);
            // The Log root is attached only after the whole tree has been built under it, and it
            // is the document's single root element.
            document.AppendChild(logElement);
            return document;
        }

        /// <summary>
        /// Reads every /Log/ILoggers/ILogger node back into a logger. A document without that path
        /// gives an empty list. The Type and LogLevel attributes must hold the enum names that
        /// ConvertToXmlData writes.
        /// </summary>
        internal static List<ILogger> ConvertToILoggers(XmlDocument xmlData)
        {
            List<ILogger> loggers = new List<ILogger>();
            XmlNodeList xmlNodeList = xmlData.SelectNodes("/Log/ILoggers/ILogger");
            foreach (XmlNode loggerNode in xmlNodeList)
            {
                LoggerType loggerType = (LoggerType)Enum.Parse(typeof(LoggerType), loggerNode.Attributes[TYPE].Value);
                Type type = LoggerTypes.GetType(loggerType);
                string sourceType = loggerNode.Attributes[SOURCETYPE].Value;
                LogEventType logLevel = (LogEventType)Enum.Parse(typeof(LogEventType), loggerNode.Attributes[LOGLEVEL].Value);
                // Loggers are created through the (string, LogEventType) constructor, so each
                // logger type must have one. No log file path is stored in the XML.
                ILogger logger = LoggerFactory.CreateInstance(type, sourceType, logLevel);
                // Events are collected into a new list and then assigned to LoggedEvents in one
                // step.
                SortableBindingList<ILogEvent> loggedEvents = new SortableBindingList<ILogEvent>();
                // The XPath is relative to the logger node, so each logger gets only its own
                // events, in document order.
                XmlNodeList xmlLoggedEventsNodeList = loggerNode.SelectNodes("ILogEvents/ILogEvent");
                foreach (XmlNode logEventNode in xmlLoggedEventsNodeList)
                {
                    loggedEvents.Add(ConvertToILogEvent(logEventNode));
                }
                logger.LoggedEvents = loggedEvents;
                loggers.Add(logger);
            }
            return loggers;
        }

    }
}
