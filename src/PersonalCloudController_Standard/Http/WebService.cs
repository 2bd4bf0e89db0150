/*
 * Receives browser redirects from a web sign-in on a loopback HTTP listener. StartWebServer saves
 * the calling thread's synchronization context and picks a free port. It registers that address
 * with the HttpListener and begins an asynchronous accept. OnContext re-arms the accept for every
 * request and answers the root path with a short HTML page. It then passes the root path's query
 * string to the handler, so StartWebServer must run before any callback can arrive.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using log4net;

namespace PersonalCloudController_Standard.Http
{
    /// <summary>
    /// The local address a web sign-in redirects the browser to. Each callback's query goes to the
    /// handler, through the synchronization context of the thread that started the server where it
    /// has one.
    /// </summary>
    public class WebService
    {
        private static readonly ILog Log = LogManager.GetLogger(Assembly.GetExecutingAssembly(), "web_service".PadRight(20));
        private readonly Action<NameValueCollection> _handler;
        private readonly HttpListener _listener = new HttpListener();
        private SynchronizationContext _context;

        public WebService(Action<NameValueCollection> handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// Listens on 127.0.0.1 at a free port and returns the callback address.
        /// </summary>
        public string StartWebServer()
        {
            _context = SynchronizationContext.Current;
            // Binding to port 0 lets the OS choose a free port; the probe is stopped so that the
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _listener.Prefixes.Add(address);
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
            Log.Info("Web|Started|" + address);
            return address;
        }

        public void StopWebServer()
        {
            Log.Info("Web|Stopped");
            // Closing the listener makes the pending accept complete with an exception, which
            // OnContext catches and returns from without re-arming.
            _listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                // Re-arming before the response is written keeps the listener accepting the next
                // request; if either call throws, this request is dropped as well.
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;
            }

            HttpListenerResponse response = context.Response;
            // Only the root path carries the callback; any other path, for example /favicon.ico,
            // gets 404 and never reaches the handler.
            if (context.Request.Url.AbsolutePath != "/")
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            NameValueCollection query = context.Request.QueryString;
            byte[] page = Encoding.UTF8.GetBytes("<html><body><p>RemoteDesktop Agent has your sign-in. You can close this page.</p></body></html>");
            response.ContentType = "text/html";
            response.ContentLength64 = page.Length;
            response.OutputStream.Write(page, 0, page.Length);
            // The response is closed before the handler runs, so the browser gets its page even
            // when the handler is slow.
            response.Close();
            // Only the query's keys are logged, never their values.
            Log.Info("Web|Callback|" + string.Join(",", query.AllKeys));
            if (_context != null)
                _context.Post(state => _handler(query), null);
            else
                _handler(query);
        }
    }
}
