// Stand-in for CefSharp's JavaScript binding settings (no script engine runs here, so they are only kept).
using CefSharp.JavascriptBinding;

namespace CefSharp.JavascriptBinding
{
    public interface IJavascriptNameConverter { }

    public class JavascriptBindingSettings
    {
        public bool LegacyBindingEnabled { get; set; }
    }
}

namespace CefSharp
{
    public class JavascriptObjectRepository
    {
        public JavascriptBindingSettings Settings { get; } = new JavascriptBindingSettings();
        public IJavascriptNameConverter NameConverter { get; set; }
    }
}
