/*
 * Connects to a TCP server given as IP and port strings, writes Message objects as ASCII lines
 * ended by a newline, and raises an event for each line read back. Start checks the strings,
 * connects, gets the stream, makes the receive buffer, sets Running and then starts a background
 * thread that polls the stream. The thread hands each read to GetMessages, which turns complete
 * lines into Message objects and carries an unfinished line to the next read in _pending. Stop
 * clears Running, aborts the thread if it is still running, and closes the stream and the client.
 * SendMessage needs Start to have run, and every step is reported through LogEvent.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.EventArguments;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Exceptions;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Objects;

namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP
{
    public class Client : IUCPClient
    {
        #region Properties

        /// <summary>
        /// Both values stay unparsed text until Start, so the constructor accepts anything and a
        /// bad address or port only fails when Start calls CreateIPEndPoint.
        /// </summary>
        private string _ipAddress = string.Empty;
        private string _portNumber = string.Empty;

        /// <summary>
        /// Loop condition of the receive thread: Start sets it true just before the thread starts,
        /// and Stop clears it first so the loop can end by itself.
        /// </summary>
        public bool Running { get; private set; }
        public bool Listening { get; private set; }

        #endregion

        #region Contructor

        public Client(string ip,string port)
        {
            _ipAddress = ip;
            _portNumber = port;
        }

        #endregion

        #region Events

        private IPEndPoint _ipEndPoint;

        private TcpClient _client;
        private NetworkStream _stream;
        private Thread _receiveThread;

        public event MessageSentEventHandler MessageSentEvent;
        public event MessageReceivedEventHandler MessageReceivedEvent;
        public event LogEventHandler LogEvent;
        protected void OnMessageSent(TcpClient client, Message message)
        {
            if (MessageSentEvent != null)
                MessageSentEvent(this, new MessageSentEventArgs(client, message));
        }
        /// <summary>
        /// Called from the receive thread, so MessageReceivedEvent handlers run on that thread and
        /// not on the thread that called Start.
        /// </summary>
        protected void OnMessageReceived(TcpClient client, Message message)
        {
            if (MessageReceivedEvent != null)
                MessageReceivedEvent(this, new MessageReceivedEventArgs(client, message));
        }

        /// <summary>
        /// Raised from whichever thread is logging, the caller's or the receive thread, and the
        /// handler gets only the arguments, with no sender.
        /// </summary>
        protected void OnLogEvent(LogType type, String message)
        {
            if (LogEvent != null)
                LogEvent(new LogEventArgs(type, message));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// On failure it throws a plain Exception, which CreateIPEndPoint logs and wraps.
        /// </summary>
        private IPAddress ValidateIPAddress()
        {
            IPAddress address = null;
            
            if(IPAddress.TryParse(_ipAddress, out address))
            {
                OnLogEvent(LogType.INFO, string.Format("{0} is a valid IP address.", _ipAddress));
                return address;
            }
            else
                throw new Exception(string.Format("{0} is not a valid IP address.", _ipAddress));
        }

        /// <summary>
        /// Only checks that the text is an integer; a number outside the port range is rejected
        /// later by the IPEndPoint constructor, inside the same try in CreateIPEndPoint.
        /// </summary>
        private int ValidatePortNumber()
        {
            Int32 port = -1;

            if (Int32.TryParse(_portNumber, out port))
            {
                OnLogEvent(LogType.INFO, string.Format("{0} is a valid port number.", _portNumber));
                return port;
            }
            else
                throw new Exception(string.Format("{0} is not a valid port (integer) number.", _portNumber));
        }

        /// <summary>
        /// Any failure, from either check or from IPEndPoint, is logged as ERROR and rethrown with
        /// only its message, so Start stops before a TcpClient is made.
        /// </summary>
        private void CreateIPEndPoint()
        {
            try
            {
                _ipEndPoint = new IPEndPoint(ValidateIPAddress(), ValidatePortNumber());
            }
            catch (Exception exc)
            {
                string description = string.Format("Failed to create IP end point. Exception: {0}",exc.Message);
                OnLogEvent(LogType.ERROR, description);
                throw new Exception(description);
            }
        }

        /// <summary>
        /// Start sizes the buffer to the socket's ReceiveBufferSize and empties _pending, so text
        /// left from an earlier connection is not put in front of new data.
        /// </summary>
        private byte[] _buffer;
        private string _pending = string.Empty;

        private void ReceiveThread()
        {
            OnLogEvent(LogType.INFO, "Receive thread running ...");

            while (Running)
            {
                // Read is called only when DataAvailable is true, so it returns at once and
                // Running is checked again on the next pass.
                if( _stream != null)
                {
                    if(_stream.CanRead && _stream.DataAvailable)
                    {
                        // Asks for at most the whole buffer, and the buffer has exactly that size;
                        // length is the number of bytes this read actually got.
                        int length = _stream.Read(_buffer, 0, _client.ReceiveBufferSize);

                        OnLogEvent(LogType.INFO, string.Format("Read data to buffer, data length {0}",length.ToString()));

                        // The whole buffer is decoded and then cut to length, which drops bytes
                        // left over from a longer earlier read: after a read of 10 bytes and then
                        // one of 4, bytes 4 to 9 are stale. With ASCII one byte is one character,
                        // so length also counts characters.
                        string receivedString = System.Text.Encoding.ASCII.GetString(_buffer);
                        receivedString = receivedString.Substring(0, length);

                        // A read of zero bytes gives an empty string and only a warning.
                        if (!String.IsNullOrEmpty(receivedString))
                        {
                            OnLogEvent(LogType.INFO, string.Format("Received string: {0}", receivedString));

                            // A line cut off at the end of this read waits in _pending for the rest.
                            List<Message> messages = GetMessages(receivedString);

                            // Handlers are raised in the order the lines arrived, once for each
                            // line that parsed.
                            foreach(Message message in messages)
                            {
                                OnMessageReceived(_client, message);
                            }
                        }
                        else
                            OnLogEvent(LogType.WARNING, "Received string was null or empty.");
                       
                    }
                }
            }

            OnLogEvent(LogType.INFO, "Receive thread finished.");
        }

        /// <summary>
        /// Example: with _pending empty and a read of "L1", newline, "L2", newline, "Par", _pending
        /// becomes "Par" and the pieces are "L1" and "L2". If the next read is "tial" and a
        /// newline, the joined text is "Partial" plus a newline, _pending becomes empty and the
        /// only piece is "Partial".
        /// </summary>
        private List<Message>GetMessages(string receivedString)
        {
            OnLogEvent(LogType.INFO, "Getting messages ...");

            List<Message> messages = new List<Message>();

            // The text after the last newline is an unfinished line: it is kept for the next read.
            receivedString = _pending + receivedString;
            // With no newline at all, lineEnd is -1, the whole text becomes _pending and the cut
            // below is empty, so no messages are returned.
            int lineEnd = receivedString.LastIndexOf(Environment.NewLine);
            _pending = lineEnd < 0 ? receivedString : receivedString.Substring(lineEnd + Environment.NewLine.Length);

            // RemoveEmptyEntries skips blank lines, such as two newlines in a row.
            string[] pieces = receivedString.Substring(0, receivedString.Length - _pending.Length).Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            OnLogEvent(LogType.INFO, string.Format("Processing {0} pieces", pieces.Length.ToString()));

            foreach(string piece in pieces)
            {
                OnLogEvent(LogType.INFO, string.Format("Processing piece: {0}",piece));
                Message message = null;

                try
                {
                    // A line that fails to parse is logged and skipped; the lines after it are
                    // still processed.
                    message = new Message(piece);
                }
                catch(Exception exc)
                {
                    OnLogEvent(LogType.WARNING, string.Format("Could not create Message object. Excpetion: {0}", exc.Message ));
                }

                if (message != null)
                {
                    OnLogEvent(LogType.INFO, "Successfully created Message object.");
                    messages.Add(message);
                }
            }

            OnLogEvent(LogType.INFO, string.Format("Returning {0} message(s).", messages.Count.ToString()));
            return messages;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Start must have run first; otherwise _stream is null, and the failure is logged and
        /// rethrown below. The message goes as one line, ended by a newline.
        /// </summary>
        public void SendMessage(Message message)
        {
            // message.ToString is called here, outside the try, so a null message throws without
            // the send-failure log.
            OnLogEvent(LogType.INFO, String.Format("Sending Message: {0}",message.ToString()));

            try
            {
                string line = message.ToString() + Environment.NewLine;
                // ASCII gives one byte per character, so line.Length is also the number of bytes
                // written.
                _stream.Write(System.Text.Encoding.ASCII.GetBytes(line.ToCharArray()), 0, line.Length);
            }
            catch (Exception exc)
            {
                string description = string.Format("Failed to send message: {0} . Exception: {1}",message.ToString(),exc.Message);
                OnLogEvent(LogType.ERROR,description);
                // The failure is rethrown as a plain Exception with text only, and OnMessageSent
                // is not raised; it runs only after a write that succeeded.
                throw new Exception(description);
            }
           
            OnLogEvent(LogType.INFO, string.Format("Successfully sent message."));
            OnMessageSent(_client,message);
        }

        public void Start()
        {
            OnLogEvent(LogType.INFO, "Starting UCP client ...");
            // Checking the address and port first means a bad value fails before any socket is
            // opened.
            CreateIPEndPoint();
            OnLogEvent(LogType.INFO, "IP end point created.");

            _client = new TcpClient();
            OnLogEvent(LogType.INFO, "TCP client created.");

            // A refused or unreachable server makes Connect throw, and that exception is not
            // caught or logged here.
            _client.Connect(_ipEndPoint);
            if (_client.Connected)
                OnLogEvent(LogType.INFO, "TCP client connected.");
            else
            {
                string description = string.Format("TCP client ot connected.");
                OnLogEvent(LogType.ERROR, description);
                throw new ConnectionException(description);
            }

            _stream = _client.GetStream();
            if (_stream != null)
                OnLogEvent(LogType.INFO, "Successfully got network stream from TCP client.");
            else
            {
                string description = string.Format("Failed to get network stream from TCP client.");
                OnLogEvent(LogType.ERROR, description);
                throw new NullReferenceException(description);
            }
            
            _buffer = new byte[_client.ReceiveBufferSize];
            _pending = string.Empty;
            OnLogEvent(LogType.INFO, string.Format("Buffer created, size {0}", _buffer.Length.ToString()));

            // Running must be true before the thread starts, or its loop would exit on the first
            // check.
            Running = true;
            OnLogEvent(LogType.INFO, "Running flag set to true.");

            _receiveThread = new Thread(new ThreadStart(ReceiveThread));
            OnLogEvent(LogType.INFO, "Receive thread created.");
            _receiveThread.Start();
            OnLogEvent(LogType.INFO, "Received thread started.");
        }

        public void Stop()
        {
            OnLogEvent(LogType.INFO, "Stopping UCP client ...");

            // Clearing Running and then waiting one second lets the receive loop end by itself, so
            // Abort is needed only if the thread is still in the Running state after that.
            Running = false;
            Thread.Sleep(1000);

            if (_receiveThread != null)
            {
                if (_receiveThread.ThreadState == ThreadState.Running)
                {
                    _receiveThread.Abort();
                    OnLogEvent(LogType.INFO, "Requested receive thread to abort.");

                    int maxWaitMilliSec = 3000;
                    int waitIntervalMilliSec = 100;
                    int millisecondsWaited = 0;

                    OnLogEvent(LogType.INFO, string.Format("Waiting max {0} ms while receive thread aborts.", maxWaitMilliSec.ToString()));
                    // Checks every 100 ms for at most 3000 ms, so at most 30 checks; the loop ends
                    // at the limit whether or not the thread has stopped.
                    while (millisecondsWaited < maxWaitMilliSec)
                    {
                        if (_receiveThread.ThreadState != ThreadState.Running)
                            break;

                        Thread.Sleep(waitIntervalMilliSec);
                        millisecondsWaited += waitIntervalMilliSec;
                    }

                    OnLogEvent(LogType.INFO, "Receive thread aborted.");
                }
                else
                    OnLogEvent(LogType.INFO, "Receive thread already stopped running, no need to abort.");
               
                _receiveThread = null;
                OnLogEvent(LogType.INFO, "Receive thread object set to null.");
            }
            else
                OnLogEvent(LogType.WARNING, "Receive thread is already null.");

            // The null checks let Stop run before Start or twice: the later calls only log
            // warnings.
            if(_stream != null)
            {
                _stream.Close();
                _stream = null;
                OnLogEvent(LogType.INFO, "Network stream closed.");
            }
            else
                OnLogEvent(LogType.WARNING, "Network stream was already null.");

            if(_client != null)
            {
                _client.Close();
                _client = null;
                OnLogEvent(LogType.INFO, "TCP client closed.");
            }
            else
                OnLogEvent(LogType.WARNING, "TCP client was already null.");
        }

        #endregion
    }
}
