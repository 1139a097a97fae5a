// Example of ChromeBrowser: a form hosting PrmChromeBrowser loads HTML from memory, then navigates to a page of a local web
// server, which prints the session header it receives. The engine is the CefSharp stand-in (stubs/CefSharp): nothing is drawn.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ChromeBrowser;
using cyviRix.Prm.Client.Data;
using cyviRix.Prm.Client.UI.BaseControls;
using Framework.WCFExtensions;

namespace ChromeBrowserExample
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            ChromeBrowserUtil.Initialize(new ChromeBrowserSettings());
            var baseUrl = StartServer();
            PrmApplication.RuntimeContext = new ClientRuntimeContext { MobileUrl = baseUrl };
            // The id is printed so it can be compared with the CustomSessionId header the local
            // server prints for each request.
            ExceptionMarshallingMessageInspector.CustomSessionId = Guid.NewGuid();
            Console.WriteLine("session id: " + ExceptionMarshallingMessageInspector.CustomSessionId);

            var form = new PrmForm { Text = "ChromeBrowser example" };
            var browser = new PrmChromeBrowser();
            form.Controls.Add(browser);
            // Counts finished loads. The first is the in-memory HTML and leads to the server page;
            // the second closes the form.
            var step = 0;
            browser.LoadingStateChanged += (s, e) =>
            {
                // Loading-state events also fire when a load starts. Only the end of a load
                // advances the sequence.
                if (e.IsLoading)
                {
                    return;
                }
                // The step counter and the form are only touched inside this UI-thread callback.
                browser.InvokeOnUiThreadIfRequired(() =>
                {
                    Console.WriteLine("loaded: " + browser.Address);
                    if (step++ == 0)
                    {
                        browser.NavigateToUrl(baseUrl + "home");
                    }
                    else
                    {
                        form.Close();
                    }
                });
            };
            // The first load starts once the form is shown, so the message loop is already running
            // when its events arrive.
            form.Shown += async (s, e) => await browser.LoadHtml("<h1>Hello from memory</h1>");
            Application.Run(form);
            ChromeBrowserUtil.Uninitialize();
        }

        private static string StartServer()
        {
            // Port 0 lets the system pick a free port. The probe is stopped so HttpListener can
            // register that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var baseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            // This serves until the process exits. GetContext blocks, and every request gets the
            // same body.
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    Console.WriteLine("server: " + context.Request.Url + " CustomSessionId=" + context.Request.Headers["CustomSessionId"]);
                    var body = Encoding.UTF8.GetBytes("<p>home</p>");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return baseUrl;
        }
    }
}
