using System;
using System.Xml;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using ApplicationServer.Interfaces;

namespace cyviRix.Framework.InterfaceEngine.Parser
{
	/// <summary>
	/// This class parses an HL7 message into an XML document following a template structure
	/// </summary>
	public class parser : Iparser
    {
        #region Variables
        /// <summary>
        /// This field holds the variable which represents HL7XMLStructure
        /// </summary>
        private XmlDocument _HL7XMLStructure;

        /// <summary>
        /// This field holds the variable which represents HL7Msg
        /// </summary>
        private string _HL7Msg;

        /// <summary>
        /// This field holds the variable which represents validSegments
        /// </summary>
        private string validSegments = "";

        /// <summary>
        /// This field holds the variable which represents myEscape
        /// </summary>
        private escaping _myEscape;

        /// <summary>
        /// This field holds the variable which represents HL7XML
        /// </summary>
        private XmlDocument _HL7XML = new XmlDocument();
       
        /// <summary>
        /// This field holds the variable which represents endOfMessage
        /// </summary>
        private char[] _endOfMessage = new char[] { '\x1c' };

        /// <summary>
        /// This field holds the variable which represents escapeDelimiter
        /// </summary>
        private char[] _escapeDelimiter = new char[] { '\\' };

        /// <summary>
        /// This field holds the variable which represents segmentDelimiter
        /// </summary>
        private string segmentDelimiter;

        /// <summary>
        /// This field holds the variable which represents fieldDelimiter
        /// </summary>
        private Char _fieldDelimiter;

        /// <summary>
        /// This field holds the variable which represents componentDelimiter
        /// </summary>
        private Char _componentDelimiter;

        /// <summary>
        /// This field holds the variable which represents repeatDelimiter
        /// </summary>
        private Char _repeatDelimiter;

        /// <summary>
        /// This field holds the variable which represents subcomponentDelimiter
        /// </summary>
        private Char _subcomponentDelimiter;
        #endregion Variables

        /// <summary>
        /// This is a construoctor
        /// </summary>
        /// <param name="sHL7Msg"></param>
        /// <param name="sHL7MsgType"></param>
        /// <param name="sHL7XMLStructure"></param>
        /// <param name="sSegmentDelimiter"></param>
        public parser(
				string sHL7Msg,
				string sHL7MsgType,
				string sHL7XMLStructure,
				string sSegmentDelimiter)
		{
			
			validSegments = "";
			// Delimiters must be read before the escaping helper is built, because it is given the
			// characters found in this message rather than fixed defaults.
			initDelimiters(sHL7Msg,sSegmentDelimiter);
			_myEscape = new escaping(_fieldDelimiter.ToString(),
									_componentDelimiter.ToString(),
									_repeatDelimiter.ToString(),
									_escapeDelimiter[0].ToString(),
									_subcomponentDelimiter.ToString());
			_HL7XMLStructure = getHL7XMLStruct(sHL7XMLStructure);
		}

        /// <summary>
        /// This method calls the Parse Message
        /// </summary>
        /// <param name="sHL7Msg"></param>
        /// <param name="sHL7MsgType"></param>
        public void callParseMsg(string sHL7Msg, string sHL7MsgType)
        {
            try
            {
                parseMsg(sHL7MsgType);
            }

            catch (System.Exception ex)
            {
                
                if (_HL7Msg == null)
                {
                    _HL7Msg = sHL7Msg;
                }

                // LoadXml replaces whatever was built so far, so after a failure msgXML holds only
                // this errors document; the exception is still rethrown to the caller.
                _HL7XML.LoadXml("<errors>" + "<error><![CDATA[" + ex.ToString() + "]]></error></errors>");
                throw;
            }
        }

        /// <summary>
        /// This method Get HL7XMLStruct
        /// </summary>
        /// <param name="sHL7XMLStructure"></param>
        /// <returns></returns>
        private static XmlDocument getHL7XMLStruct(String sHL7XMLStructure)
		{
			try
			{
				XmlDocument oXMLDoc = new XmlDocument();
				oXMLDoc.LoadXml(sHL7XMLStructure);
				return oXMLDoc;
			}
			catch(Exception)
			{
				throw;
			}
		}

        /// <summary>
        /// This method initializess Delimiters
        /// </summary>
        /// <param name="sHL7Msg"></param>
        /// <param name="sSegmentDelimiter"></param>
        private void initDelimiters(string sHL7Msg, string sSegmentDelimiter)
		{

			segmentDelimiter = sSegmentDelimiter;

			// The encoding characters are read from fixed positions 3 to 7. The message must
			// therefore begin with the MSH segment name and be at least 8 characters long, since
			// any leading text would shift every delimiter.
			_fieldDelimiter = sHL7Msg[3];

				
			_componentDelimiter = sHL7Msg[4];
		
			_repeatDelimiter = sHL7Msg[5];
		
			_escapeDelimiter[0] = sHL7Msg[6];
		
			_subcomponentDelimiter = sHL7Msg[7];
		
			// Drops the four encoding characters so they are never split as data: "MSH|^~\&|APP"
			// becomes "MSH||APP". The empty field left behind produces no element, so APP is still
			// numbered MSH.2.
			_HL7Msg = sHL7Msg.Substring(0,4) + sHL7Msg.Substring(8);
		}

        /// <summary>
        /// This method Parse Message
        /// </summary>
        /// <param name="sHL7MsgType"></param>
        private void parseMsg(string sHL7MsgType)
		{

			// Needs a literal "MSH|" in the message; without it IndexOf gives -1 and Substring
			// throws.
			_HL7Msg = _HL7Msg.Substring(_HL7Msg.IndexOf("MSH|"));
			try
			{
				// Fills validSegments with the comma-terminated names of every element and
				// attribute under the template's MSH. "SKIP" is then removed so the SKIP element
				// itself is not accepted as a segment.
				getSegments(_HL7XMLStructure);

				validSegments = validSegments.Replace("SKIP","");

				// StringSplitOptions.None keeps empty pieces, such as one after a trailing
				// delimiter; the empty-string check below discards them.
				string[] strHL7Segments = _HL7Msg.Split(new string[]{segmentDelimiter}, StringSplitOptions.None);

				int iKount;
				iKount = strHL7Segments.Length;

				strHL7Segments[0] = strHL7Segments[0].Replace("\n","");
				strHL7Segments[0] = strHL7Segments[0].Trim(); 

				// The first segment becomes the document root and is paired with the template's
				// MSH element, whatever its own name. It gets a new GUID on every parse.
				XmlNode oParent = _HL7XML.AppendChild(parseSegment(strHL7Segments[0]));

				XmlElement xmlElement1 = (System.Xml.XmlElement)oParent;
				xmlElement1.SetAttribute("guid", System.Guid.NewGuid().ToString());

				String segName = oParent.Name;
				String oldSegName = segName;

				// oParent and oStructParent move in step: one is the last output segment, the
				// other the matching template node.
				XmlNode oStructParent = _HL7XMLStructure.SelectSingleNode("//MSH");

				String skipStruct = "";
		
				// Segments whose names appear in the SKIP element's text are parsed but never
				// appended, so they are left out of the output.
				XmlNode oSkipStruct = _HL7XMLStructure.SelectSingleNode("//SKIP");
			
				if(oSkipStruct != null)
				{
					skipStruct = oSkipStruct.InnerText;
				}
			
				if (oStructParent == null)
				{

					throw new Exception("HL7XML Structure definition not found!");
				}

				for(int i=1;i<iKount;i++)
				{

					strHL7Segments[i] = strHL7Segments[i].Replace("\n","");

					string[] sSegFlds = strHL7Segments[i].Split(new char[]{_fieldDelimiter});

					// IndexOf is a substring test, so a name is accepted if it occurs anywhere in
					// the comma list, for example "PID" within "MSH,PID,".
					if ((validSegments.IndexOf(sSegFlds[0].Trim()) != -1) && (strHL7Segments[i] !="") && (strHL7Segments[i].Length >=3))
					{
																																						
						XmlNode oSegment = parseSegment(strHL7Segments[i]);

						if (oSegment != null)
						{
							
							segName = oSegment.Name;

							if(skipStruct.IndexOf(segName) <= -1)
							{
								// If the template lists this segment as a child of the current
								// node, it nests under the previous output segment and both
								// pointers descend. With template MSH>PID>PV1 and MSH>OBR, the
								// message MSH, PID, PV1, OBR puts OBR back under MSH after two
								// climbs.
								XmlNode oTemp = oStructParent.SelectSingleNode(segName);

								if (oTemp != null)
								{
									oParent = oParent.AppendChild(oSegment);
									oStructParent = oStructParent.SelectSingleNode(segName);
								}
								else
								{
									if((oStructParent != null)&&(oParent != null))
									{
										oStructParent = oStructParent.ParentNode;
										oParent = oParent.ParentNode;
									}

									// Climbing past the template root reaches null. The error then
									// names this segment's template parent when the template
									// contains the segment.
									if((oParent == null)||(oStructParent == null))
									{
										if (_HL7XMLStructure.SelectSingleNode("//" + segName ) != null && _HL7XMLStructure.SelectSingleNode("//" + segName ).ParentNode != null)
										{
											throw new Exception(_HL7XMLStructure.SelectSingleNode("//" + segName ).ParentNode.Name + " segment is missing.");
									}
										else
										{
											throw new Exception("HL7 Message structure does not confirm to template structure.Message Type is::"+sHL7MsgType);
										}
									}
									else
									{
										// Retries the same segment one level up. Each retry
										// climbs, so the loop ends either with a match or at the
										// null check above.
										i--;
										continue;
									}
								}
								oldSegName = segName;
							}
						}
					}
				}
			}
			catch(Exception)
			{
				throw;
			}		
		}

        /// <summary>
        /// This method Output Node
        /// </summary>
        /// <param name="nav"></param>
        private void OutputNode(System.Xml.XPath.XPathNavigator nav) 
		{
			// Walks attributes and children depth first, so <MSH><PID/></MSH> yields "MSH,PID,".
			// Each MoveToParent returns the shared navigator to this node so the caller's MoveNext
			// continues from the right place.
			validSegments = validSegments + nav.Name + ",";
			if (nav.HasAttributes) 
			{
				nav.MoveToFirstAttribute();

				do 
				{
					OutputNode(nav);
				} while (nav.MoveToNextAttribute());

			nav.MoveToParent();
			}

			if (nav.HasChildren)
			{
				nav.MoveToFirstChild();

				do 
				{
					OutputNode(nav);
				} while (nav.MoveToNext());

			nav.MoveToParent();
			}

		}

        /// <summary>
        /// This method Get Segments
        /// </summary>
        /// <param name="xmlDoc"></param>
        private void getSegments(XmlDocument xmlDoc)
		{
			XPathNavigator xPathNav;
			xPathNav = xmlDoc.CreateNavigator();

			XPathNodeIterator xNode;
			xNode = xPathNav.Select("//MSH");

			while (xNode.MoveNext())
			{
				OutputNode(xNode.Current);
			}

		}

        /// <summary>
        /// This method Parse Segment
        /// </summary>
        /// <param name="sSegment"></param>
        /// <returns></returns>
        private XmlNode parseSegment(string sSegment)
		{
			// HL7 writes an explicit null as a pair of double quotes. Removing every pair leaves
			// such a field empty, so it produces no element.
			sSegment = sSegment.Replace("\"\"","");

			// The ESC control character is removed from the whole segment before splitting.
			string sHexValue = new String('\x1b',1);

			sSegment = sSegment.Replace(sHexValue,"");

			string [] sSegElms = sSegment.Split(new Char[]{_fieldDelimiter});
			
			string sSegName = sSegElms[0].Trim();

			if (sSegName != "")
			{
				XmlNode oSegment = _HL7XML.CreateNode(
									System.Xml.XmlNodeType.Element,
									sSegName,
									null);

				int iKount = sSegElms.Length;

				for(int i=1;i<iKount;i++)
				{
					string[] sSegFlds = sSegElms[i].Split(new char[]{_repeatDelimiter});

					for (int j=0;j<sSegFlds.Length;j++)
					{
						// Each repetition becomes its own sibling element with the same name, so
						// "A~B" in the third PID field gives two PID.3 elements.
						XmlNode oSegField = parseField(sSegName + "." + i.ToString(),sSegFlds[j]);
						
						if(oSegField != null)
						{
							XmlNode oXmlSegField = oSegment.AppendChild(oSegField);
						}
					}
				}
				return oSegment;
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// This method Parse Field
        /// </summary>
        /// <param name="sSegmentName"></param>
        /// <param name="sField"></param>
        /// <returns></returns>
        private XmlNode parseField(string sSegmentName, string sField)
		{

			if ((sSegmentName != "") && (sField != ""))
			{

				XmlNode oSegment = _HL7XML.CreateNode(System.Xml.XmlNodeType.Element,sSegmentName,null);

				string[] sFields = sField.Split(new char[]{_componentDelimiter});

				int iKount = sFields.Length;

				if (iKount == 1)
				{
					storeData(sField,oSegment);
				}
				else
				{
					for (int i=0;i<iKount;i++)
					{
						// Numbering follows position, so empty components are skipped without
						// renumbering: "A^^C" in PID.5 gives PID.5.1 and PID.5.3.
						XmlNode oComponent = parseComponent(sSegmentName + "." + (i+1).ToString(),sFields[i]);

						if(oComponent != null)
						{
							XmlNode oSegFields = oSegment.AppendChild(oComponent);
						}

					}
				}
				return oSegment;
			}
			else
			{
				return null;
			}
			
		}

        /// <summary>
        /// This method Parse Component
        /// </summary>
        /// <param name="sSegmentName"></param>
        /// <param name="sField"></param>
        /// <returns></returns>
        private XmlNode parseComponent(string sSegmentName, string sField)
		{
			if((sSegmentName != "")&&(sField != ""))
			{

				XmlNode oField = _HL7XML.CreateNode(System.Xml.XmlNodeType.Element,sSegmentName,null);

				string[] sSubCompElms = sField.Split(new char[]{_subcomponentDelimiter});

				int iSubCompKount = sSubCompElms.Length;

				if (iSubCompKount == 1)
				{
					storeData(sField,oField);
				}
				else
				{
						
					for(int j=0;j<iSubCompKount;j++)
					{
						// Subcomponents add one more level of numbering, such as PID.5.1.2.
						XmlNode oSubComp = parseSubComponent(sSegmentName + "." + (j+1).ToString(),sSubCompElms[j]);
							
						if (oSubComp != null)
						{
							XmlNode oSubCompFields = oField.AppendChild(oSubComp);
						}

					}

				}
				return oField;
			}
			else
			{
				return null;
			}
						
		}

        /// <summary>
        /// This method Parse Sub Component
        /// </summary>
        /// <param name="sSegmentName"></param>
        /// <param name="sField"></param>
        /// <returns></returns>
        private XmlNode parseSubComponent(String sSegmentName, string sField)
		{

			if ((sSegmentName != "") && (sField != ""))
			{
				XmlNode oField = _HL7XML.CreateNode(System.Xml.XmlNodeType.Element,sSegmentName,null);

				storeData(sField,oField);

				return oField;
			}
			else
			{
				return null;
			}
			
		}
        
        /// <summary>
        /// This method stores Data
        /// </summary>
        /// <param name="sData"></param>
        /// <param name="oNode"></param>
		private void storeData(string sData,XmlNode oNode)
		{
			
			// Numeric-looking values are stored as plain text; everything else is unescaped and
			// wrapped in CDATA. The pattern allows an optional leading - or ., then digits, then
			// at most one more - or . followed by digits. "12.50", "-7" and "555-1234" match, and
			// so does a lone "-" or "."; "1.2.3" and "12A" do not.
			if (Regex.IsMatch(sData,@"^([-]|[.]|[-.]|[0-9])[0-9]*([-.][0-9]+)?$"))
			{
				oNode.InnerText = sData;
			}
			else
			{
				XmlCDataSection xmlCDataSecSeg = _HL7XML.CreateCDataSection(_myEscape.unescape(sData));
				oNode.AppendChild(xmlCDataSecSeg);
			}
			
		}

        /// <summary>
        /// Gets the property MsgHL7
        /// </summary>
        public string msgHL7
		{
			// After parsing, this is the text from "MSH|" on, without the encoding characters.
			get {return _HL7Msg;}
		}

        /// <summary>
        /// Gets the property MsgXML
        /// </summary>
        public XmlDocument msgXML
		{
			get {return _HL7XML;}
		}
	}
}
