using System;
using System.Net;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// The AdvancedMD XML-RPC message format: ppmdmsg requests, PPMDResults replies whose Error/Fault
    /// element reports a refused request, and the session token sent as a cookie. (Missing class of
    /// the AdvancedMD listeners, written from their calls.)
    /// </summary>
    public static class XmlRpcHelper
    {
        public static XmlElement CreateMessage(string action, string messageClass)
        {
            XmlDocument document = new XmlDocument();
            XmlElement message = document.CreateElement("ppmdmsg");
            message.SetAttribute("action", action);
            message.SetAttribute("class", messageClass);
            message.SetAttribute("msgtime", DateTime.Now.ToString());
            document.AppendChild(message);
            return message;
        }

        public static XmlDocument ProcessResponse(string response)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(response);
            return document;
        }

        public static bool IsClientError(XmlElement response)
        {
            return response.SelectSingleNode("//Error/Fault") != null;
        }

        public static Cookie CreateCookie(string name, string value)
        {
            return new Cookie(name, value);
        }
    }
}
