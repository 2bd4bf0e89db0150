/*
 * Keeps a loopback TCP connection to the agent service on the given port and retries every two
 * seconds until Stop. Run owns the connection on its own background thread. It connects, publishes
 * the writer, raises ConnectedWithService, and hands each line it reads to Dispatch, which splits
 * the line on "|" and maps the first field to an event. Outgoing commands go through Send on the
 * caller's thread, using whichever writer Run last published. Start should be called once, from
 * the thread whose context is meant to receive the events.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using log4net;
using PersonalCloudController_Standard;

namespace SoltaroControllerLiberary.InterfaceAppServiceMessage
{
    /// <summary>
    /// The agent's link to the local agent service: one text line a message, "Name|arg|...".
    /// Events are raised through the synchronization context of the thread that called Start,
    /// where it has one.
    /// </summary>
    public class IASCommunicationClient
    {
        private static readonly ILog Log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), "ias_client".PadRight(20));
        private const int RetryInterval = 2000;

        public event EventHandler ConnectedWithService;
        public event EventHandler DisconnectedWithService;
        public event EventHandler<RegisterEventArgs> RegisteredEvent;
        public event EventHandler<string> NotRegisteredEvent;
        public event EventHandler AccessEnabledEvent;
        public event EventHandler AccessDisabledEvent;
        public event EventHandler<BeingAccessEventArgs> BeingAccess;
        public event EventHandler<BeingAccessEventArgs> NotBeingAccess;
        public event EventHandler<string> EmailUpdated;
        public event EventHandler<string> MachineNameUpdated;
        public event EventHandler<string> Unenrolled;
        public event EventHandler<LicInfoEventArgs> LicStatus;
        public event EventHandler OnRestartRequested;
        public event EventHandler<string> FailedToStart;

        private readonly int _port;
        /// <summary>
        /// Signals Stop to the retry loop and also serves as the lock that serializes writes.
        /// </summary>
        private readonly ManualResetEvent _stopped = new ManualResetEvent(false);
        private SynchronizationContext _context;
        private TcpClient _client;
        private StreamWriter _writer;

        public IASCommunicationClient(int port)
        {
            _port = port;
        }

        public void Start()
        {
            _context = SynchronizationContext.Current;
            new Thread(Run) { IsBackground = true, Name = "ias_client" }.Start();
        }

        public void Stop()
        {
            Log.Info("IAS|Stop");
            _stopped.Set();
            // Closing the client breaks the blocking ReadLine in Run, and the set event then ends
            // the loop without a disconnect event.
            _client?.Close();
        }

        public void ConfirmRestart()
        {
            Send("ConfirmRestart");
        }

        public void EnableAccess(bool enable)
        {
            Send(enable ? "EnableAccess" : "DisableAccess");
        }

        /// <summary>
        /// When no link is up the writer is null; the write throws, is logged, and the message is
        /// dropped, not queued.
        /// </summary>
        private void Send(string line)
        {
            Log.Info("IAS|Send|" + line);
            try
            {
                // The lock keeps lines from callers on different threads from interleaving on the
                // stream.
                lock (_stopped)
                {
                    _writer.WriteLine(line);
                }
            }
            catch (Exception ex)
            {
                Log.Error("IAS|SendFailed|" + line + "|" + ex.Message);
            }
        }

        private void Run()
        {
            // Starting as if connected makes the first failed attempt report the disconnection;
            // later retries report only a link that was up and dropped.
            bool connected = true;
            do
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, _port);
                        var stream = client.GetStream();
                        var reader = new StreamReader(stream);
                        // AutoFlush sends each WriteLine to the service at once.
                        _writer = new StreamWriter(stream) { AutoFlush = true };
                        _client = client;
                        connected = true;
                        Log.Info("IAS|Connected|" + _port);
                        Raise(ConnectedWithService, EventArgs.Empty);
                        string line;
                        // ReadLine returns null when the service closes the connection, which ends
                        // this loop without an exception.
                        while ((line = reader.ReadLine()) != null)
                            Dispatch(line);
                    }
                }
                catch (Exception ex)
                {
                    if (connected)
                        Log.Info("IAS|LinkFailed|" + ex.Message);
                }

                // Clearing the writer makes a later Send fail and log, instead of writing into the
                // closed stream.
                _writer = null;
                // DisconnectedWithService is raised once per lost link and never after Stop; the
                // loop then waits RetryInterval, returning early if Stop is called.
                if (connected && !_stopped.WaitOne(0))
                {
                    connected = false;
                    Raise(DisconnectedWithService, EventArgs.Empty);
                }
            } while (!_stopped.WaitOne(RetryInterval));
        }

        private void Dispatch(string line)
        {
            Log.Info("IAS|Received|" + line);
            string[] parts = line.Split('|');
            string arg = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "Registered":
                    Raise(RegisteredEvent, new RegisterEventArgs(arg, parts.Length > 2 ? parts[2] : ""));
                    break;
                case "NotRegistered":
                    Raise(NotRegisteredEvent, arg);
                    break;
                case "AccessEnabled":
                    Raise(AccessEnabledEvent, EventArgs.Empty);
                    break;
                case "AccessDisabled":
                    Raise(AccessDisabledEvent, EventArgs.Empty);
                    break;
                case "BeingAccess":
                    Raise(BeingAccess, new BeingAccessEventArgs(arg));
                    break;
                case "NotBeingAccess":
                    Raise(NotBeingAccess, new BeingAccessEventArgs(arg));
                    break;
                case "EmailUpdated":
                    Raise(EmailUpdated, arg);
                    break;
                case "MachineNameUpdated":
                    Raise(MachineNameUpdated, arg);
                    break;
                case "Unenrolled":
                    Raise(Unenrolled, arg);
                    break;
                case "LicStatus":
                    DateTime expiry;
                    Raise(LicStatus, new LicInfoEventArgs
                    {
                        Lic_Exp = DateTime.TryParse(arg, CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry) ? expiry : (DateTime?)null,
                        On_trial = parts.Length > 2 ? parts[2] : "0"
                    });
                    break;
                case "RestartRequested":
                    Raise(OnRestartRequested, EventArgs.Empty);
                    break;
                case "FailedToStart":
                    Raise(FailedToStart, arg);
                    break;
                default:
                    // Unrecognised messages are logged and otherwise ignored.
                    Log.Warn("IAS|UnknownMessage|" + line);
                    break;
            }
        }

        private void Raise(EventHandler handler, EventArgs args)
        {
            // The handler is captured when the event is raised, so later subscriptions do not
            // affect a callback already posted.
            Raise(() => handler?.Invoke(this, args));
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            Raise(() => handler?.Invoke(this, args));
        }

        /// <summary>
        /// Handler exceptions are caught and logged, so they never end the read thread. Without a
        /// context, handlers run on the ias_client thread, and a slow handler delays reading the
        /// next line.
        /// </summary>
        private void Raise(Action raise)
        {
            SendOrPostCallback callback = state =>
            {
                try
                {
                    raise();
                }
                catch (Exception ex)
                {
                    Log.Error("IAS|HandlerFailed|" + ex.Message, ex);
                }
            };
            if (_context != null)
                _context.Post(callback, null);
            else
                callback(null);
        }
    }
}
