using System.Configuration;

namespace cyviRix.Framework.Util
{
    /// <summary>
    /// The product's named strings (missing framework class, written from its callers): here they are read
    /// from the running program's configuration (appSettings); null when absent.
    /// </summary>
    public static class ResourceLoader
    {
        public static string GetProductString(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }
    }
}
