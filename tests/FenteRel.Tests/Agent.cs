using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenteRel;
using Microsoft.Win32;
using BraveRen;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenteRel.Tests
{
    /// <summary>
    /// Runs the agent through Program.Main on one UI thread for the whole run (WinForms under Mono
    /// marshals posted work to the first thread that made a control), with the stand-ins that the
    /// tests' App.config points at.
    /// </summary>
    public sealed class Agent : IDisposable
    {
        public const string KeyPath = "SOFTWARE\\RemoteDesktop\\remotedesktop-agent";
        private static readonly BlockingCollection<Action> UiWork = new BlockingCollection<Action>();
        private static readonly ManualResetEvent Ended = new ManualResetEvent(true);
        public static readonly string Updates = Path.Combine(Path.GetTempPath(), "fenterel-tests-updates");

        // Under Mono, closing or collecting any key object of a path ends every other object of
        // that path in the process, so the tests share one that stays open, and keep each agent.
        private static readonly RegistryKey AgentKey = Registry.LocalMachine.CreateSubKey(KeyPath);
        private static readonly List<Form1> Agents = new List<Form1>();
        private static readonly string StubsExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenteRel.Stubs.exe");
        private readonly List<string> _received = new List<string>();
        private Process _service;

        public readonly Form1 Form;
        public static readonly ApiServer Api;

        static Agent()
        {
            var thread = new Thread(() =>
            {
                foreach (Action work in UiWork.GetConsumingEnumerable())
                    work();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Directory.CreateDirectory(Updates);
            string users = Path.Combine(Updates, "users.txt");
            File.WriteAllText(users, "ann@example.com|ann-secret|\nbob@example.com|bob-secret|482913\n");
            Api = new ApiServer(48081, users, Updates);
            Api.Start();
        }

        /// <summary>
        /// Starts the agent with the key values given (name, value pairs; null deletes) and the
        /// update config's version, the service stand-in running unless told otherwise.
        /// </summary>
        public Agent(string[] args, bool service = true, string updateVersion = "1.0.0", params string[] keyValues)
        {
            Assert.True(Ended.WaitOne(20000), "the previous agent did not end");
            foreach (string name in AgentKey.GetValueNames())
                AgentKey.DeleteValue(name);
            for (int i = 0; i < keyValues.Length; i += 2)
                AgentKey.SetValue(keyValues[i], keyValues[i + 1]);
            AgentKey.Flush();
            WriteUpdateConfig(updateVersion);
            if (service)
                StartService();
            Form1.ThisForm = null;
            Ended.Reset();
            UiWork.Add(() =>
            {
                try
                {
                    FenteRel_Temp.Program.Main(args);
                }
                finally
                {
                    Ended.Set();
                }
            });
            Eventually(() => Form1.ThisForm != null && Form1.ThisForm.IsHandleCreated);
            Form = Form1.ThisForm;
            Agents.Add(Form);
        }

        public static void WriteUpdateConfig(string version)
        {
            File.WriteAllText(Path.Combine(Updates, "rdautoupdater.config"),
                "<autoupdater><version>" + version + "</version><url>" + Api.BaseUrl + "/downloads/RemoteDesktop_Agent_Installer.exe</url></autoupdater>");
        }

        public static string Key(string name)
        {
            return AgentKey.GetValue(name)?.ToString();
        }

        public void StartService()
        {
            _service = StartStandIn(48101, _received);
        }

        /// <summary>
        /// Starts the agent service stand-in in its own process, as it runs beside the agent,
        /// collecting what it prints.
        /// </summary>
        public static Process StartStandIn(int port, List<string> output)
        {
            AgentKey.Flush();
            Process service = Process.Start(new ProcessStartInfo("mono", "\"" + StubsExe + "\" service " + port)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            service.OutputDataReceived += (sender, e) =>
            {
                lock (output)
                    output.Add(e.Data);
            };
            service.BeginOutputReadLine();
            Eventually(() => { lock (output) return output.Contains("agent service stand-in on 127.0.0.1:" + port); });
            return service;
        }

        public void StopService()
        {
            _service.Kill();
            _service.WaitForExit();
            _service = null;
        }

        /// <summary>
        /// Types a line at the service stand-in.
        /// </summary>
        public void Send(string line)
        {
            _service.StandardInput.WriteLine(line);
            _service.StandardInput.Flush();
        }

        /// <summary>
        /// What the service stand-in has printed so far.
        /// </summary>
        public List<string> Output()
        {
            lock (_received)
                return new List<string>(_received);
        }

        public T Get<T>(string field)
        {
            return Field<T>(Form, field);
        }

        public static T Field<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// The open window of the type given, once there is one.
        /// </summary>
        public T OpenForm<T>(Func<T, bool> which = null) where T : Form
        {
            Eventually(() => OnUi(() => Application.OpenForms.OfType<T>().Any(which ?? (f => true))));
            return OnUi(() => Application.OpenForms.OfType<T>().First(which ?? (f => true)));
        }

        public T OnUi<T>(Func<T> read)
        {
            return (T)Form.Invoke(read);
        }

        public void OnUi(Action act)
        {
            Form.Invoke(act);
        }

        public bool Visible(string control)
        {
            return OnUi(() => Get<Control>(control).Visible);
        }

        public string Text(string control)
        {
            return OnUi(() => Get<Control>(control).Text);
        }

        public void Click(string control)
        {
            OnUi(() =>
            {
                object target = Get<object>(control);
                target.GetType().GetMethod("PerformClick").Invoke(target, null);
            });
        }

        /// <summary>
        /// Clicks without waiting, for a click that opens a modal dialog.
        /// </summary>
        public void ClickLater(string control)
        {
            Form.BeginInvoke(new Action(() => Click(control)));
        }

        public void Type(string field, string value)
        {
            OnUi(() => Get<UsernameFieldControl>(field).Value = value);
        }

        /// <summary>
        /// Opens the last address the agent logged for the browser, following its redirects as a
        /// browser would, and returns the page.
        /// </summary>
        public static string OpenLoggedAddress()
        {
            string log = Log();
            string address = log.Substring(log.LastIndexOf("Browser|Open|") + 13).Split('\n')[0].Trim();
            using (var client = new WebClient())
                return client.DownloadString(address);
        }

        public static string Log()
        {
            using (var file = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenteRel.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(file).ReadToEnd();
        }

        public static void Eventually(Func<bool> condition, int milliseconds = 15000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "condition not met in time");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Whether the agent ended (Program.Main returned) within the time given.
        /// </summary>
        public bool WaitEnded(int milliseconds)
        {
            return Ended.WaitOne(milliseconds);
        }

        public void Dispose()
        {
            if (!Ended.WaitOne(0))
            {
                // Under Mono, Exit run while a dialog's loop is still on the stack (a click there
                // may run before that loop sees its dialog closed) ends that loop only.
                Eventually(() => OnUi(() => !Application.OpenForms.OfType<Form>().Any(f => f.Modal)));
                Click("exitToolStripMenuItem");
            }
            WaitEnded(20000);
            if (_service != null)
                StopService();
        }
    }
}
