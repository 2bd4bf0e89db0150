using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FenteRel;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;

namespace FenteRel_Temp
{
    public static class Program
    {
        /// <summary>
        /// One optional argument: "minimized" starts with the tray icon only; any other value is
        /// the one-time code for sign-in.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            ILoggerRepository repository = LogManager.GetRepository(Assembly.GetExecutingAssembly());
            if (!repository.Configured)
            {
                var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
                layout.ActivateOptions();
                var appender = new FileAppender
                {
                    File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FenteRel.log"),
                    AppendToFile = true,
                    Layout = layout
                };
                appender.ActivateOptions();
                BasicConfigurator.Configure(repository, appender);
            }

            string argument = args.Length > 0 ? args[0] : null;
            bool minimized = argument == "minimized";
            Application.EnableVisualStyles();
            var form = new Form1(minimized ? null : argument);
            // The handle is made before the loop starts, so the updater's thread marshals its
            // events to this thread even while the window stays hidden.
            IntPtr handle = form.Handle;
            if (minimized)
                Application.Run();
            else
                Application.Run(form);
        }
    }
}
