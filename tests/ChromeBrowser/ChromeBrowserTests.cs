using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CefSharp;
using ChromeBrowser;
using cyviRix.Prm.Client.Data;
using Framework.WCFExtensions;
using Xunit;

namespace cyviRix.Tests.ChromeBrowser
{
    public class ChromeBrowserTests
    {
        [Fact]
        public void InitializeRegistersTheSchemesAndKeepsTheFirstSettings()
        {
            // Uninitialize first so these settings are the ones applied. The second Initialize is
            // ignored and the first settings remain.
            ChromeBrowserUtil.Uninitialize();
            ChromeBrowserUtil.Initialize(new ChromeBrowserSettings { enableDebug = true, logSeverity = LogSeverity.Error, cachePath = "/tmp/cefCache" });
            ChromeBrowserUtil.Initialize(new ChromeBrowserSettings());

            var settings = Cef.Settings;
            Assert.Equal(new[] { "largehtml", "largepdf" }, settings.CefCustomSchemes.Select(s => s.SchemeName));
            Assert.Equal(LogSeverity.Error, settings.LogSeverity);
            // enableDebug opens remote debugging on port 9222.
            Assert.Equal(9222, settings.RemoteDebuggingPort);
            Assert.Equal("/tmp/cefCache", settings.CachePath);
            Assert.Equal("1", settings.CefCommandLineArgs["enable-media-stream"]);
            Assert.True(settings.CefCommandLineArgs.ContainsKey("disable-gpu"));
            Assert.Equal(TimeSpan.FromMilliseconds(500), CefSharpSettings.WcfTimeout);
        }

        [Fact]
        public void WithoutDebugLoggingIsOffAndHardwareAccelerationKeepsTheGpu()
        {
            ChromeBrowserUtil.Uninitialize();
            ChromeBrowserUtil.Initialize(new ChromeBrowserSettings { logSeverity = LogSeverity.Error, enableHardwareAcceleration = true });

            var settings = Cef.Settings;
            // Without enableDebug, logging is disabled whatever logSeverity says, and no debugging
            // port or cache path is set.
            Assert.Equal(LogSeverity.Disable, settings.LogSeverity);
            Assert.Equal(0, settings.RemoteDebuggingPort);
            Assert.Null(settings.CachePath);
            Assert.False(settings.CefCommandLineArgs.ContainsKey("disable-gpu"));
        }

        [Fact]
        public async Task LoadsHtmlAndPdfThroughTheCustomSchemes()
        {
            // No Uninitialize here: whichever settings are already active, the custom schemes are
            // registered.
            ChromeBrowserUtil.Initialize(new ChromeBrowserSettings());
            using (var page = new Page())
            {
                // Subscribe before loading so the end of the load cannot be missed.
                var loaded = page.Loaded();
                // HTML is served through the largehtml scheme and its source comes back unchanged.
                Assert.True(await UiThread.Within(page.Browser.LoadHtml("<h1>Hello</h1>")));
                await loaded;
                Assert.Equal("largehtml://x", page.Browser.Address);
                Assert.Equal("<h1>Hello</h1>", await page.Browser.Browser.GetSourceAsync());

                loaded = page.Loaded();
                // PDF bytes are served through the largepdf scheme.
                await page.Browser.LoadPdf(Encoding.ASCII.GetBytes("%PDF-1.4 x"));
                await loaded;
                Assert.Equal("largepdf://x", page.Browser.Address);
                Assert.Equal("%PDF-1.4 x", await page.Browser.Browser.GetSourceAsync());
            }
        }

        [Fact]
        public async Task HeadersAndSessionIdGoOnlyToTheirUrls()
        {
            var session = Guid.NewGuid();
            using (var server = new WebServer())
            using (var page = new Page())
            {
                // The session id goes only to URLs under MobileUrl.
                PrmApplication.RuntimeContext = new ClientRuntimeContext { MobileUrl = server.BaseUrl + "app/" };
                ExceptionMarshallingMessageInspector.CustomSessionId = session;
                page.Browser.SetHeader(server.BaseUrl + "app/", "X-Partner", "p1");
                page.Browser.SetHeader(server.BaseUrl + "gone/", "X-Gone", "g");
                // Clearing a prefix removes its headers before any request is sent.
                page.Browser.ClearHeaderUrl(server.BaseUrl + "gone/");

                await page.Load(server.BaseUrl + "app/page");
                await page.Load(server.BaseUrl + "gone/page");

                var app = server.Requests["/app/page"];
                Assert.Equal(session.ToString(), app["CustomSessionId"]);
                Assert.Equal("p1", app["X-Partner"]);
                var other = server.Requests["/gone/page"];
                // A URL outside both prefixes gets neither the session id nor another prefix's
                // headers.
                Assert.Null(other["CustomSessionId"]);
                Assert.Null(other["X-Partner"]);
                Assert.Null(other["X-Gone"]);
            }
        }

        [Fact]
        public void HeadersSkipEmptyPrefixesRequestsWithoutUrlAndClientsWithoutContext()
        {
            // An empty prefix is skipped, not treated as matching every URL.
            var headers = new Dictionary<string, IDictionary<string, string>>
            {
                [""] = new Dictionary<string, string> { ["X-All"] = "1" },
                ["http://partner.example/"] = new Dictionary<string, string> { ["X-Partner"] = "2" }
            };
            // A request without a URL gets no headers at all.
            Assert.Empty(new Request().AddHeaders(headers).Headers);

            var request = new Request { Url = "http://partner.example/special" }.AddHeaders(headers);
            Assert.Null(request.Headers["X-All"]);
            Assert.Equal("2", request.Headers["X-Partner"]);

            // Without a runtime context, no session id is added.
            PrmApplication.RuntimeContext = null;
            Assert.Null(request.AddSessionIdIfNecessary().Headers["CustomSessionId"]);
        }

        [Fact]
        public void DownloadsGoToTheLatestCallbackElseToTheSaveDialog()
        {
            int first = 0, second = 0;
            var item = new DownloadItem { SuggestedFileName = "report.pdf" };
            using (var browser = new PrmChromeBrowser(new PrmChromeBrowser.AdditionalParameters { PdfDownloadCallback = () => first++ }))
            {
                // The update replaces the first callback. The download is then handed to it: the
                // engine callback is disposed without a path.
                browser.UpdatePdfDownloadCallback(() => second++);
                var callback = new DownloadCallback();
                ((CustomDownloadHandler)browser.Browser.DownloadHandler).OnBeforeDownload(browser.Browser, null, item, callback);
                Assert.Equal(0, first);
                Assert.Equal(1, second);
                Assert.True(callback.IsDisposed);
                Assert.Null(callback.Path);
            }

            using (var browser = new PrmChromeBrowser())
            {
                var handler = (CustomDownloadHandler)browser.Browser.DownloadHandler;
                var callback = new DownloadCallback();
                // Without a PDF callback, the download continues with the suggested file name and
                // the save dialog.
                handler.OnBeforeDownload(browser.Browser, null, item, callback);
                Assert.Equal("report.pdf", callback.Path);
                Assert.True(callback.ShowDialog);

                // A callback that is already disposed is not continued.
                var gone = new DownloadCallback { IsDisposed = true };
                handler.OnBeforeDownload(browser.Browser, null, item, gone);
                Assert.Null(gone.Path);
            }
        }

        [Fact]
        public void ContextMenuOnlyInDebugOrSupportMode()
        {
            var debugLaunched = 0;
            using (var browser = new PrmChromeBrowser())
            {
                var menu = (CustomMenuHandler)browser.Browser.MenuHandler;
                var model = new MenuModel();
                // Any existing item is cleared, so the menu is empty outside support or debug
                // mode.
                model.AddItem(CefMenuCommand.CustomFirst, "Back");
                menu.OnBeforeContextMenu(browser.Browser, null, null, null, model);
                Assert.Empty(model.Items);

                // Support mode offers DevTools only.
                browser.IsCefSupportMode = true;
                menu.OnBeforeContextMenu(browser.Browser, null, null, null, model);
                Assert.Equal(new[] { "Show DevTools" }, model.Items);

                // Debug mode adds reloading and opening in the default browser.
                browser.UpdateDebuging(true, () => debugLaunched++);
                menu.OnBeforeContextMenu(browser.Browser, null, null, null, model);
                Assert.Equal(new[] { "Show DevTools", "Reload Page", "Open in Default Browser" }, model.Items);
                // The command CustomLast - 1 runs the callback passed to UpdateDebuging.
                menu.OnContextMenuCommand(browser.Browser, null, null, null, CefMenuCommand.CustomLast - 1, default(CefEventFlags));
                Assert.Equal(1, debugLaunched);
            }
        }

        [Fact]
        public async Task PreloadFetchesTheStartPageOffScreen()
        {
            using (var server = new WebServer())
            {
                MobileSetup.PrmWebIndexUrl = server.BaseUrl + "index";
                // Passing false returns false without requesting the page.
                Assert.False(await ChromeBrowserUtil.PreloadStartPage(false));
                Assert.False(server.Requests.ContainsKey("/index"));

                Assert.True(await UiThread.Within(ChromeBrowserUtil.PreloadStartPage()));
                Assert.True(server.Requests.ContainsKey("/index"));
            }
            // The server is gone: a failed load reports false every time, never the loading-state change that follows it.
            for (var i = 0; i < 20; i++)
            {
                Assert.False(await UiThread.Within(ChromeBrowserUtil.PreloadStartPage()));
            }
        }

        [Fact]
        public async Task NavigateToUrlWaitsForTheBrowserThenRaisesNavigated()
        {
            using (var server = new WebServer())
            using (var page = new Page(show: false))
            {
                var navigated = 0;
                page.Browser.Navigated += (s, e) => navigated++;
                var loaded = page.Loaded();
                // Before the form is shown the browser is not initialized, so this returns false.
                // The navigation runs once it is shown and raises Navigated once.
                Assert.False(page.Browser.NavigateToUrl(server.BaseUrl + "first"));
                page.Show();
                await loaded;
                Assert.Equal(1, navigated);
                Assert.Equal(server.BaseUrl + "first", page.Browser.Address);

                loaded = page.Loaded();
                // A navigation that succeeds at once does not raise Navigated again, so the count
                // stays 1.
                Assert.True(page.Browser.NavigateToUrl(server.BaseUrl + "second"));
                await loaded;
                Assert.Equal(1, navigated);
                Assert.True(server.Requests.ContainsKey("/second"));
            }
        }

        [Fact]
        public async Task RedirectsAreReportedUnlessTheCallbackDecides()
        {
            using (var server = new WebServer())
            {
                using (var page = new Page())
                {
                    PrmChromeBrowser.RedirectArguments redirect = null;
                    page.Browser.Redirected += (s, r) => redirect = r;
                    await page.Load(server.BaseUrl + "redirect");
                    Assert.Equal(server.BaseUrl + "target", redirect.Url);
                    Assert.Equal(server.BaseUrl + "redirect", redirect.ReferrerUrl);
                    Assert.Equal(server.BaseUrl + "target", page.Browser.Address);
                }

                server.Requests.Clear();
                // Returning true for the redirect stops it, so /target is never requested.
                var parameters = new PrmChromeBrowser.AdditionalParameters { OnBeforeBrowseCallback = (w, b, f, r, gesture, isRedirect) => isRedirect };
                using (var page = new Page(parameters))
                {
                    await page.Load(server.BaseUrl + "redirect");
                    Assert.True(server.Requests.ContainsKey("/redirect"));
                    Assert.False(server.Requests.ContainsKey("/target"));
                }
            }
        }
    }
}
