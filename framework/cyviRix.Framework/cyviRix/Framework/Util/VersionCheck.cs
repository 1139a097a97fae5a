using System;

namespace cyviRix.Framework.Util
{
    /// <summary>
    /// Compares version strings (missing framework class, written from its callers).
    /// </summary>
    public static class VersionCheck
    {
        /// <summary>
        /// True when both are versions with the same major and minor number, and the same build and revision
        /// numbers where asked for. A missing or malformed version never matches.
        /// </summary>
        public static bool CompareVersions(string expectedVersion, string version, bool compareRevision, bool compareBuild)
        {
            Version expected, actual;
            if (!Version.TryParse(expectedVersion, out expected) || !Version.TryParse(version, out actual))
            {
                return false;
            }
            return expected.Major == actual.Major && expected.Minor == actual.Minor
                && (!compareBuild || expected.Build == actual.Build)
                && (!compareRevision || expected.Revision == actual.Revision);
        }
    }
}
