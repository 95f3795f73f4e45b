/*
 * Opens a TcpClient to a host and port within a time limit. It runs the blocking TcpClient
 * constructor on a background thread and waits for that thread with Join for up to the timeout.
 * The worker records either the connected client with the established flag, or the caught
 * exception, in shared fields. Connect reads these fields after the wait and then returns the
 * client, rethrows the exception, or throws a TimeoutException. Connect resets the flag and the
 * exception first, so the same instance can be connected again.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace App.Connections
{
    public class TimedTcpConnector
    {
        #region Members
        private readonly string _hostName;
        private readonly int _port;


        private readonly int _millisecondsTimeout;
        private bool _established;
        private TcpClient _tcpclient;
        private Exception _exception;
        #endregion

        #region Constructors
        public TimedTcpConnector(string hostName, int port, int millisecondsTimeout)
        {
            _hostName = hostName;
            _port = port;
            _millisecondsTimeout = millisecondsTimeout;
        }
        #endregion

        #region Methods
        public TcpClient Connect()
        {
            _established = false;
            _exception = null;

            //Start TcpClient thread
            Thread tcpclientThread = new Thread(new ThreadStart(TryConnect)) { IsBackground = true };
            // Because the thread is a background thread, an attempt that is still running does not
            // keep the process alive.
            tcpclientThread.Start();

            //wait for either timeout or connection made
            bool wait = tcpclientThread.Join(_millisecondsTimeout);

            // Success is checked before failure. If neither field was set when Join returned, the
            // attempt is reported as a timeout below.
            if (_established)
            {
                tcpclientThread.Abort();
                return _tcpclient;
            }

            if (_exception != null)
            {
                tcpclientThread.Abort();
                // The worker's exception object is rethrown on the caller's thread.
                throw _exception;
            }

            tcpclientThread.Abort();
            string message = string.Format("Can't open communication with {0}:{1}", _hostName, _port);
            throw new TimeoutException(message);
        }
        protected void TryConnect()
        {
            try
            {
                // The constructor blocks until the connection is made or fails. The client is
                // stored before the flag is set.
                _tcpclient = new TcpClient(_hostName, _port);
                _established = true;

            }
            catch (Exception e)
            {
                // Any failure is kept for Connect to rethrow, not thrown on the worker thread.
                _exception = e;
            }
        }
        #endregion
    }
}
