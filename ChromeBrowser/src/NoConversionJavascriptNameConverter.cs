using CefSharp;
using CefSharp.JavascriptBinding;
using System.Reflection;

namespace ChromeBrowser
{
    /// <summary>
    /// Keeps .NET member names unchanged in javascript and skips CEF's
    /// built-in conversion from CamelCaseNames to camelCaseNames.
    /// </summary>
    public class NoConversionJavascriptNameConverter : IJavascriptNameConverter
    {
        /// <summary>
        /// Convert the .NET method, property, field name to Javascript (unchanged)
        /// </summary>
        /// <param name="memberInfo">Method/Property or Field info object</param>
        /// <returns>the javascript equivalent</returns>
        public string ConvertToJavascript(System.Reflection.MemberInfo memberInfo)
        {
            // The .NET name is returned as is, so a method named GetData is called as GetData from
            // javascript, not getData.
            return memberInfo.Name;
        }

        /// <summary>
        /// Convert the .NET return object Property or Field names to javascript (unchanged)
        /// </summary>
        /// <param name="memberInfo">Property or Field Name</param>
        /// <returns>the javascript equivalent</returns>
        public string ConvertReturnedObjectPropertyAndFieldToNameJavascript(MemberInfo memberInfo)
        {
            // Property and field names of returned objects keep their .NET casing as well.
            return memberInfo.Name;
        }
    }
}
