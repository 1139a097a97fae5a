// Stand-in for CefSharp's Cef, CefSettings, CefCustomScheme and CefSharpSettings: records what the engine is started with.
using System;
using System.Collections.Generic;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>The settings the engine was started with (stand-in only; the browsers read the registered schemes and user agent).</summary>
        public static CefSettings Settings { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            // A second call just replaces the settings; CefSharp throws when Initialize runs twice
            // in a process.
            Settings = settings;
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }

        public static string GetMimeType(string extension)
        {
            return System.Web.MimeMapping.GetMimeMapping("file." + extension);
        }
    }

    public class CefSettings
    {
        private readonly List<CefCustomScheme> schemes = new List<CefCustomScheme>();

        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        public LogSeverity LogSeverity { get; set; }
        public bool WindowlessRenderingEnabled { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public string CachePath { get; set; }
        public bool PersistSessionCookies { get; set; }
        public string UserAgent { get; set; }
        public IEnumerable<CefCustomScheme> CefCustomSchemes { get { return schemes; } }

        public void RegisterScheme(CefCustomScheme scheme)
        {
            schemes.Add(scheme);
        }
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }
    }

    public static class CefSharpSettings
    {
        public static bool SubprocessExitIfParentProcessClosed { get; set; }
        public static bool WcfEnabled { get; set; }
        public static TimeSpan WcfTimeout { get; set; }
    }
}
