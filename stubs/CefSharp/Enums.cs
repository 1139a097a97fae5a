// Stand-in for CefSharp's enums: the values the code uses (numbers as in CEF).
namespace CefSharp
{
    public enum LogSeverity
    {
        Error = 4,
        Disable = 99
    }

    public enum CefErrorCode
    {
        Failed = -2,
        CertAuthorityInvalid = -202,
        UnknownUrlScheme = -302
    }

    public enum CefMenuCommand
    {
        CustomFirst = 26500,
        CustomLast = 28500
    }

    public enum CefReturnValue
    {
        Continue = 1
    }

    public enum TransitionType
    {
        Explicit = 1
    }

    public enum WindowOpenDisposition { }

    public enum CefTerminationStatus { }

    public enum CefEventFlags { }
}
