using System;
using System.Xml;

namespace cyviRix.Prm.Client.UtilityLibrary
{
    public class XmlHelper
    {
        private const string XML_QUOT = "&quot;";
        private const string XML_LT = "&lt;";
        private const string XML_GT = "&gt;";
        private const string XML_AMP = "&amp;";
        private const string XML_PCT = "&#37;";
        private const string ASCII_LT = "<";
        private const string ASCII_GT = ">";
        private const string ASCII_AMP = "&";
        private const string ASCII_PCT = "%";

        /// <summary>
        /// Builds an element holding Value as one CDATA section, so the text is not entity-escaped.
        /// The element belongs to OwnerDocument but is not attached to it, so the caller must
        /// append it.
        /// </summary>
        public static XmlElement CreateCDataNode(XmlDocument OwnerDocument, string NodeName, string Value)
        {
            XmlElement node = OwnerDocument.CreateElement(NodeName);
            XmlCDataSection cdata = OwnerDocument.CreateCDataSection(Value);
            node.AppendChild(cdata);
            return node;
        }
        public string ConvertCharsToSpecialXML(string strSrc)
        {
            // strSrc must not be null, because IndexOf below is called on it directly.
            string strDst = strSrc;
            bool Replace = false;
            int iPos = 0;
            // Ampersands must be escaped first. Otherwise the '&' inside the entities added below
            // would be escaped again, for example "<" would end up as "&amp;lt;".
            if (strDst.IndexOf(ASCII_AMP, 0) != -1)
            {
                strDst = strDst.Replace(ASCII_AMP, XML_AMP);
            }
            if (strDst.IndexOf(ASCII_LT, 0) != -1)
            {
                strDst = strDst.Replace(ASCII_LT, XML_LT);
            }
            if (strDst.IndexOf(ASCII_GT, 0) != -1)
            {
                strDst = strDst.Replace(ASCII_GT, XML_GT);
            }
            // "&#37;" contains an '&', which is only left alone because the ampersand pass has
            // already run.
            if (strDst.IndexOf(ASCII_PCT, 0) != -1)
            {
                strDst = strDst.Replace(ASCII_PCT, XML_PCT);
            }
            Replace = true;
            while (Replace)
            {
                // The search restarts at the quote just replaced. This works because "&quot;"
                // holds no '"', so each pass finds the next original quote and the loop ends. For
                // example, a"b becomes a&quot;b.
                iPos = strDst.IndexOf('"', iPos);
                if (iPos > -1)
                {
                    int iPosTemp = iPos;
                    strDst = strDst.Remove(iPos, 1);
                    strDst = strDst.Insert(iPosTemp, XML_QUOT);
                }
                else
                {
                    Replace = false;
                }
            }
            return strDst;
        }

        public string ConvertSpecialXMLCharsToNormal(string strSrc)
        {
            // Here Replace means "finished": the loop runs until the default case sets it.
            bool Replace = false;
            string strDst = strSrc;
            int iPos = 0;
            int iPosTemp = 1;
            // A null or empty input is returned unchanged.
            if (strSrc != null && strSrc.Length > 0)
            {
                while (!Replace)
                {
                    string strReplace;
                    // iPosTemp picks the entity being decoded: 1 &lt;, 2 &gt;, 3 &#37;, 4 &quot;,
                    // 5 &amp;. Each case repeats until no match remains, then resets iPos and moves
                    // on to the next.
                    switch (iPosTemp)
                    {
                        case 5:
                            strReplace = XmlHelper.XML_AMP;
                            // The search resumes after the character just inserted. Because the
                            // ampersand pass comes last, "&amp;lt;" becomes "&lt;" and is not
                            // decoded again.
                            iPos = strDst.IndexOf(strReplace, iPos);
                            if (iPos > -1)
                            {
                                int iMove = iPos;
                                // The 5 removed here is the length of "&amp;". The values 4 and 5
                                // in the later cases match "&lt;", "&gt;" and "&#37;" in the same
                                // way.
                                strDst = strDst.Remove(iPos, 5);
                                strDst = strDst.Insert(iMove, ASCII_AMP);
                                iPos++;
                            }
                            else
                            {
                                iPosTemp++;
                                iPos = 0;
                            }
                            break;
                        case 1:
                            strReplace = XmlHelper.XML_LT;
                            iPos = strDst.IndexOf(strReplace, iPos);
                            if (iPos > -1)
                            {
                                int iMove = iPos;
                                strDst = strDst.Remove(iPos, 4);
                                strDst = strDst.Insert(iMove, ASCII_LT);
                            }
                            else
                            {
                                iPosTemp++;
                                iPos = 0;
                            }
                            break;
                        case 2:
                            strReplace = XmlHelper.XML_GT;
                            iPos = strDst.IndexOf(strReplace, iPos);
                            if (iPos > -1)
                            {
                                int iMove = iPos;
                                strDst = strDst.Remove(iPos, 4);
                                strDst = strDst.Insert(iMove, ASCII_GT);
                            }
                            else
                            {
                                iPosTemp++;
                                iPos = 0;
                            }
                            break;
                        case 3:
                            strReplace = XmlHelper.XML_PCT;
                            iPos = strDst.IndexOf(strReplace, iPos);
                            if (iPos > -1)
                            {
                                int iMove = iPos;
                                strDst = strDst.Remove(iPos, 5);
                                strDst = strDst.Insert(iMove, ASCII_PCT);
                            }
                            else
                            {
                                iPosTemp++;
                                iPos = 0;
                            }
                            break;
                        case 4:
                            strReplace = XmlHelper.XML_QUOT;
                            iPos = strDst.IndexOf(strReplace, iPos);
                            if (iPos > -1)
                            {
                                int iMove = iPos;
                                strDst = strDst.Remove(iPos, XML_QUOT.Length);
                                strDst = strDst.Insert(iMove, "\"");
                            }
                            else
                            {
                                iPosTemp++;
                                iPos = 0;
                            }
                            break;
                        default:
                            {
                                Replace = true;
                                break;
                            }
                    }
                }
            }
            return strDst;
        }
    }
}
