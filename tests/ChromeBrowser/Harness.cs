// Test helpers for the browser tests: one WinForms UI thread, a form hosting a PrmChromeBrowser, a local web server that
// records each request's headers, and fakes of the engine's callback and menu objects.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefSharp;
using ChromeBrowser;
using cyviRix.Prm.Client.UI.BaseControls;

namespace cyviRix.Tests.ChromeBrowser
{
    internal static class UiThread
    {
        /// <summary>
        /// A single STA thread with a message loop hosts every browser. Lazy creates it once, on
        /// first use.
        /// </summary>
        private static readonly Lazy<Form> host = new Lazy<Form>(() =>
        {
            Form form = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                form = new Form { ShowInTaskbar = false };
                // Wait for Shown so the form has a handle before Invoke is used on it.
                form.Shown += (s, e) => ready.Set();
                Application.Run(form);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return form;
        });

        public static void Run(Action action)
        {
            // Invoke blocks until the action has run on the UI thread.
            host.Value.Invoke(action);
        }

        public static async Task<T> Within<T>(Task<T> task)
        {
            // Caps each wait at 15 seconds so a lost event fails the test instead of hanging it.
            // The task itself keeps running.
            if (await Task.WhenAny(task, Task.Delay(15000)) != task)
            {
                throw new TimeoutException();
            }
            return await task;
        }
    }

    internal sealed class Page : IDisposable
    {
        public PrmForm Form;
        public PrmChromeBrowser Browser;

        public Page(PrmChromeBrowser.AdditionalParameters parameters = null, bool show = true)
        {
            UiThread.Run(() =>
            {
                Form = new PrmForm();
                Browser = new PrmChromeBrowser(parameters);
                Form.Controls.Add(Browser);
                if (show)
                {
                    Form.Show();
                }
            });
            if (show)
            {
                // An unshown form never initializes the browser, so wait only when shown.
                // SpinUntil returns false on timeout rather than throwing.
                SpinWait.SpinUntil(() => Browser.Browser.IsBrowserInitialized, 15000);
            }
        }

        public void Show()
        {
            UiThread.Run(() => Form.Show());
        }

        /// <summary>Completes when the next load has finished.</summary>
        public Task<bool> Loaded()
        {
            var done = new TaskCompletionSource<bool>();
            EventHandler<LoadingStateChangedEventArgs> handler = null;
            // The handler removes itself at the first not-loading event so later loads cannot
            // complete this task.
            handler = (s, e) =>
            {
                if (!e.IsLoading)
                {
                    Browser.LoadingStateChanged -= handler;
                    done.TrySetResult(true);
                }
            };
            Browser.LoadingStateChanged += handler;
            return UiThread.Within(done.Task);
        }

        public async Task Load(string url)
        {
            // Subscribe before navigating so a fast load is still caught.
            var loaded = Loaded();
            Browser.NavigateToUrl(url);
            await loaded;
        }

        public void Dispose()
        {
            UiThread.Run(() => Form.Dispose());
        }
    }

    internal sealed class WebServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public readonly ConcurrentDictionary<string, NameValueCollection> Requests = new ConcurrentDictionary<string, NameValueCollection>();
        public readonly string BaseUrl;

        public WebServer()
        {
            // Binding to port 0 yields a free port, which is then released for HttpListener.
            // Another process could claim it in between.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Close makes GetContextAsync throw, which ends the loop.
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var path = context.Request.Url.AbsolutePath;
                // A later request to the same path overwrites the recorded headers.
                Requests[path] = context.Request.Headers;
                if (path == "/redirect")
                {
                    // /redirect answers with a redirect to /target.
                    context.Response.Redirect(BaseUrl + "target");
                }
                else
                {
                    var body = Encoding.UTF8.GetBytes("<p>" + path + "</p>");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    internal sealed class DownloadCallback : IBeforeDownloadCallback
    {
        public string Path;
        public bool ShowDialog;

        public bool IsDisposed { get; set; }

        public void Continue(string downloadPath, bool showDialog)
        {
            Path = downloadPath;
            ShowDialog = showDialog;
        }

        public void Dispose()
        {
            // Dispose only records the call, so tests can check whether the handler disposed the
            // callback.
            IsDisposed = true;
        }
    }

    internal sealed class MenuModel : IMenuModel
    {
        public readonly List<string> Items = new List<string>();

        public bool AddItem(CefMenuCommand commandId, string label)
        {
            Items.Add(label);
            return true;
        }

        public bool Clear()
        {
            Items.Clear();
            return true;
        }
    }
}
