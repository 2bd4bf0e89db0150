// Stand-in for the agent service (remotedesktop_agent_service): it listens on 127.0.0.1 at the
// service port and speaks the agent's line protocol, "Name|arg|...". It sends the state kept in the
// agent's registry key on each connection and whenever that state changes, passes on any line it
// is given, and stores the agent's enable/disable requests in the key.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Win32;

namespace Stubs
{
    public class AgentService
    {
        private const string KeyPath = "SOFTWARE\\RemoteDesktop\\remotedesktop-agent";
        private readonly TcpListener _listener;
        private readonly List<StreamWriter> _agents = new List<StreamWriter>();
        private Timer _watch;
        private string _state;

        public AgentService(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            _listener.Start();
            _state = ReadState();
            _watch = new Timer(state => SendStateIfChanged(), null, 500, 500);
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Sends one line to every connected agent.
        /// </summary>
        public void Send(string line)
        {
            Console.WriteLine("service: " + line);
            lock (_agents)
            {
                foreach (var agent in _agents.ToArray())
                {
                    try
                    {
                        agent.WriteLine(line);
                    }
                    catch (IOException)
                    {
                        _agents.Remove(agent);
                    }
                }
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                    Console.WriteLine("agent connected");
                    foreach (string line in ReadState().Split('\n'))
                    {
                        Console.WriteLine("service: " + line);
                        writer.WriteLine(line);
                    }
                    lock (_agents)
                        _agents.Add(writer);
                    new Thread(() => Read(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Read(TcpClient client)
        {
            try
            {
                var reader = new StreamReader(client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Console.WriteLine("agent: " + line);
                    if (line == "EnableAccess" || line == "DisableAccess")
                    {
                        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
                            key.SetValue("enableaccess", line == "EnableAccess" ? "1" : "0");
                        SendStateIfChanged();
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            Console.WriteLine("agent disconnected");
        }

        private void SendStateIfChanged()
        {
            string state = ReadState();
            if (Interlocked.Exchange(ref _state, state) != state)
            {
                foreach (string line in state.Split('\n'))
                    Send(line);
            }
        }

        /// <summary>
        /// The registration line and the access line, as the key holds them now.
        /// </summary>
        private static string ReadState()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyPath))
            {
                string registration = key.GetValue("isr", "0").ToString() == "1"
                    ? "Registered|" + key.GetValue("agdn", Environment.MachineName) + "|" + key.GetValue("email", "")
                    : "NotRegistered|";
                string access = key.GetValue("enableaccess", "1").ToString() == "1" ? "AccessEnabled" : "AccessDisabled";
                return registration + "\n" + access;
            }
        }
    }
}
