/*
 * Builds a CefSettings object from a ChromeBrowserSettings instance and starts CEF once per
 * process. Initialize applies the caller's flags, registers the two custom schemes, reads the user
 * agent from app config, sets global CefSharpSettings, and then calls Cef.Initialize. Uninitialize
 * shuts CEF down. PreloadStartPage and Preload load a URL in a windowless browser and report the
 * result as a Task of bool.
 */
using CefSharp;
using CefSharp.WinForms;
using cyviRix.Framework.Util;
using cyviRix.Prm.Client.Data;
using System;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ChromeBrowser
{
    public class ChromeBrowserSettings
    {
        public bool enableDebug { get; set; } = false;
        /// <summary>
        /// When false, Initialize adds the disable-gpu switch.
        /// </summary>
        public bool enableHardwareAcceleration { get; set; } = false;
        /// <summary>
        /// Takes effect only when enableDebug is true; otherwise Initialize disables logging.
        /// </summary>
        public LogSeverity logSeverity { get; set; } = LogSeverity.Error;
        //By default CefSharp will use an in-memory cache, you need to specify the Cache Path to enable disk based cache.
        //// This will ensure we reuse previously visited web pages. Saves memory and works better for animations.
        public string cachePath = "";
    }

    public static class ChromeBrowserUtil
    {
        private static bool enableHighDPISupport;

        //https://github.com/cefsharp/CefSharp/blob/master/CefSharp.WinForms.Example/Program.cs
        public static void Initialize(ChromeBrowserSettings cefSettings)
        {
            //settings with which we want cef to run
            if (Cef.IsInitialized)
            {
                // A second call returns here, so settings passed on later calls are ignored.
                return;
            }

            var settings = new CefSettings();
            settings.LogSeverity = LogSeverity.Disable;
            settings.WindowlessRenderingEnabled = true;
            settings.CefCommandLineArgs.Add("enable-media-stream", "1");

            if (cefSettings.enableDebug)
            {
                settings.LogSeverity = cefSettings.logSeverity;
                // The fixed remote debugging port is opened only in debug mode.
                settings.RemoteDebuggingPort = 9222;
            }

            // A null or empty path leaves CachePath as CefSharp sets it.
            if (!string.IsNullOrEmpty(cefSettings.cachePath))
            {
                settings.CachePath = cefSettings.cachePath;
            }

            if (cefSettings.enableHardwareAcceleration == false)
            {
                settings.CefCommandLineArgs.Add("disable-gpu", "");
            }

            // Drops any mute-audio switch from the command line args.
            settings.CefCommandLineArgs.Remove("mute-audio");
            settings.PersistSessionCookies = true;

            // The schemes are added to the settings before Cef.Initialize, so
            // CustomResourceRequestHandler can serve them.
            SetupCustomSchemes(settings);

            // The value comes from the ChromeUserAgentOverride app setting.
            settings.UserAgent = ConfigurationManager.AppSettings["ChromeUserAgentOverride"];
            // These global CefSharpSettings are set before Cef.Initialize.
            CefSharpSettings.SubprocessExitIfParentProcessClosed = true;
            CefSharpSettings.WcfEnabled = true;
            CefSharpSettings.WcfTimeout = TimeSpan.FromMilliseconds(500);
            Cef.Initialize(settings);
        }

        public static string GetCachePath()
        {
            // No separator is inserted, so BaseFolder must end with one: "C:\data\" gives
            // "C:\data\cefCache".
            return PersonalStorageLib.BaseFolder + "cefCache";
        }

        private static void SetupCustomSchemes(CefSettings cefSettings)
        {
            cefSettings.RegisterScheme(new CefCustomScheme
            {
                SchemeName = CustomResourceRequestHandler.HtmlScheme
            });
            cefSettings.RegisterScheme(new CefCustomScheme
            {
                SchemeName = CustomResourceRequestHandler.PdfScheme
            });
        }

        /// <summary>
        /// Does nothing when CEF was never initialized.
        /// </summary>
        public static void Uninitialize()
        {
            if (Cef.IsInitialized)
            {
                Cef.Shutdown();
            }
        }

        public static bool EnableHighDPISupport
        {
            get { return enableHighDPISupport; }
            set
            {
                enableHighDPISupport = value;
            }
        }
        /// <summary>
        /// Preloads the start page.
        /// </summary>
        public static Task<bool> PreloadStartPage(bool preloadFiles = true)
        {
            // Skips the windowless load entirely and completes at once with false.
            if (!preloadFiles)
            {
                //Return immediately with false
                return Task.FromResult(false);
            }

            // The result is whatever Preload reports for the configured web index URL.
            return Preload(MobileSetup.PrmWebIndexUrl);
        }

        /// <summary>
        /// Preload the page in an offscreen cefsharp instance, so it's cached to disk.
        /// </summary>
        public static Task<bool> Preload(string url)
        {
            // The task completes with the result reported by WindowlessBrowser.
            return WindowlessBrowser.LoadSingleUrlThenClose(url);
        }
    }
}
