using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Collections.Generic;

using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Enumerations;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Interfaces;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.Objects;
using DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP.EventArguments;


namespace DRAVEVIO.MELVERIO.DA.Tiger.SwTools.Framework.UCP
{
    /// <summary>
    /// Listens on every interface and gives each accepted client its own thread, which raises
    /// MessageReceivedEvent once for each parsed line.
    /// </summary>
    public class Server : IUCPServer
    {
        #region Properties

        private TcpListener _listener;
        private List<Thread> _clientThreads = new List<Thread>();
        private List<TcpClient> _clients = new List<TcpClient>();
        private Thread _listenerThread;

        public bool Running { get; private set; }

        #endregion

        #region Contructor

        public Server(int port)
        {
            // The listener is not started until Start runs ListenForClients.
            _listener = new TcpListener(IPAddress.Any, port);
            if (_listener == null)
                throw new NullReferenceException(string.Format("Failed to create TCP listener instance!"));
        }

        #endregion

        #region Events

        public event MessageReceivedEventHandler MessageReceivedEvent;

        protected void OnMessageReceived(TcpClient client, Message message)
        {
            if (MessageReceivedEvent != null)
                MessageReceivedEvent(this, new MessageReceivedEventArgs(client, message));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on _listenerThread. The loop never ends on its own; it stops only when Stop closes
        /// the socket, which makes AcceptTcpClient throw, or aborts the thread.
        /// </summary>
        private void ListenForClients()
        {
            _listener.Start();

            while (true)
            {
                //blocks until a client has connected to the server
                TcpClient client = _listener.AcceptTcpClient();
                _clients.Add(client);

                //create a thread to handle communication with connected client
                Thread thread = new Thread(new ParameterizedThreadStart(HandleClientCommunication));
                thread.Start(client);

                // Threads are kept so Stop can abort them; finished threads stay in the list.
                _clientThreads.Add(thread);
            }
            
        }

        private void HandleClientCommunication(object clientObject)
        {
            TcpClient client = (TcpClient)clientObject;
            NetworkStream clientStream = client.GetStream();

            // Each line goes to the Message constructor, however the reads cut or join the lines.
            StreamReader reader = new StreamReader(clientStream, Encoding.ASCII);

            while (true)
            {
                // Blocks until a client sends a message
                string line = null;

                try
                {
                    line = reader.ReadLine();
                }
                catch
                {
                    //a socket error has occured
                    break;
                }

                if (line == null)
                {
                    //the client has disconnected from the server
                    break;
                }

                Message responseMessage = null;

                try
                {
                    responseMessage = new Message(line);
                }
                catch (Exception)
                {
                    //the received data could not be parsed as a message
                    continue;
                }

                OnMessageReceived(client, responseMessage);
            }

            clientStream.Close();
            client.Close();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Running is set right after the thread starts; the listener itself begins listening
        /// inside that thread.
        /// </summary>
        public void Start()
        {
            _listenerThread = new Thread(new ThreadStart(ListenForClients));
            _listenerThread.Start();
            Running = true;
        }

        public void Stop()
        {
            try
            {
                // Exceptions from closing and aborting are swallowed, so Stop does not fail when
                // the listener has already stopped.
                _listener.Server.Close(); //this will cause an exception to be thrown in the listener thread
                _listenerThread.Abort();
            }
            catch(Exception )
            { }

            // Abort the threads that are handling communication with connected clients

            try
            {
                // The clients are closed here, as aborting the threads skips the Close calls after
                // their loops.
                foreach (TcpClient c in _clients)
                    c.Close();
                foreach (Thread t in _clientThreads)
                    t.Abort();
            }
            catch (Exception)
            { }

            Running = false;
        }

        #endregion
    }
}
