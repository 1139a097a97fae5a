/*
 * Converts a message made of fixed-width text records into an XmlDocument whose nesting follows a
 * template XML document. The constructor reads delimiter characters from positions 3 to 7 of the
 * message and loads the template. callParseMsg runs parseMsg, which collects the names allowed
 * under the template's PIT nodes, splits the message into records and turns each record into an
 * element via parseSegment. parseSegment has splitFileds cut the record into '|'-separated values
 * at fixed columns, then creates one child element per non-empty value, stored as plain text or as
 * unescaped CDATA. Records are placed by walking the template and the output tree in step, and the
 * result or an error document is read back through msgXML.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Text.RegularExpressions;

namespace cyviRix.Framework.InterfaceEngine.Parser
{
	/// <summary>
	/// This class is used to parse the message to XMl format
	/// </summary>
	public class PITParser
	{
		#region Variables

			/// <summary>
			/// Output document; parseMsg appends the first record to it as the root element. An
			/// XmlDocument takes only one root element, so each instance can parse once.
			/// </summary>
			private XmlDocument _HL7XML = new XmlDocument();
			/// <summary>
			/// Template whose element nesting under PIT decides where each record may appear in the
			/// output.
			/// </summary>
			private XmlDocument _HL7XMLStructure;
			private string _HL7Msg;
			/// <summary>
			/// Comma-separated names of every node and attribute found under the template's PIT
			/// nodes; built by getSegments and searched by substring in parseMsg.
			/// </summary>
			private string validSegments = "";
			char[] _endOfMessage = new char[] {'\x1c'};
			/// <summary>
			/// Element 0 is overwritten in initDelimiters with the message's own escape character
			/// before the escaping helper is built.
			/// </summary>
			char[] _escapeDelimiter = new char[]{'\\'};
			private escaping _myEscape;
			/// <summary>
			/// Separator between records, passed in by the caller rather than read from the
			/// message.
			/// </summary>
			private string segmentDelimiter;
			private Char _fieldDelimiter;
			private Char _componentDelimiter;
			private Char _repeatDelimiter;
			private Char _subcomponentDelimiter;
		#endregion Variables
		/// <summary>
		///This Constructor initialises the variables
		/// </summary>
		/// <param name="sHL7Msg"></param>
		/// <param name="sHL7MsgType"></param>
		/// <param name="sHL7XMLStructure"></param>
		/// <param name="sSegmentDelimiter"></param>
		public PITParser(string sHL7Msg,string sHL7MsgType,string sHL7XMLStructure,string sSegmentDelimiter)
		{
		


			validSegments = "";
			// Delimiters must be read before the escaping helper is built, since it receives them
			// as strings.
			initDelimiters(sHL7Msg,sSegmentDelimiter);
			_myEscape = new escaping(_fieldDelimiter.ToString(),
				_componentDelimiter.ToString(),
				_repeatDelimiter.ToString(),
				_escapeDelimiter[0].ToString(),
				_subcomponentDelimiter.ToString());
			// An invalid template string makes LoadXml throw here, so a constructed parser always
			// holds a loaded template.
			_HL7XMLStructure = getHL7XMLStruct(sHL7XMLStructure);
		}
		/// <summary>
		/// this method calls parseMsg method
		/// </summary>
		/// <param name="sHL7Msg"></param>
		/// <param name="sHL7MsgType"></param>
		public void callParseMsg(string sHL7Msg,string sHL7MsgType)
		{
			try
			{
				parseMsg(sHL7MsgType);
			}
				
			catch(System.Exception e)
			{

					
				if(_HL7Msg == null)
				{
					_HL7Msg = sHL7Msg;
				}
					
				// On any failure the output is replaced by a single <errors> element holding the
				// exception text in CDATA, so msgXML still returns a well-formed document; the
				// exception then goes on to the caller.
				_HL7XML.LoadXml("<errors>" + "<error><![CDATA[" + e.ToString() + "]]></error></errors>");
				throw e;

			}
		}
		/// <summary>
		/// This method gets the HL7 XML Structure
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
			catch(Exception objException)
			{
				throw objException;
			}
		}
		/// <summary>
		/// this methods parses teh delimiter
		/// </summary>
		/// <param name="sHL7Msg"></param>
		/// <param name="sSegmentDelimiter"></param>
		private void initDelimiters(string sHL7Msg, string sSegmentDelimiter)
		{

			segmentDelimiter = sSegmentDelimiter;

			// Positions 3 to 7 of the message are taken as the field, component, repeat, escape
			// and subcomponent delimiters; a message shorter than 8 characters throws
			// IndexOutOfRangeException here.
			_fieldDelimiter = sHL7Msg[3];

				
			_componentDelimiter = sHL7Msg[4];
		
			_repeatDelimiter = sHL7Msg[5];
		
			_escapeDelimiter[0] = sHL7Msg[6];
		
			_subcomponentDelimiter = sHL7Msg[7];
		
			// The message is kept whole, delimiter characters included.
			_HL7Msg = sHL7Msg;
								
		}
		/// <summary>
		/// this methods is used to parse the message
		/// </summary>
		/// <param name="sHL7MsgType"></param>
		private void parseMsg(string sHL7MsgType)
		{

			try
			{
				// Must run before the record loop, since the validity check below searches the
				// name list it builds.
				getSegments(_HL7XMLStructure);

				// Removes the text SKIP wherever it occurs in the name list, so the SKIP node's
				// own name cannot satisfy the check below.
				validSegments = validSegments.Replace("SKIP","");

				// StringSplitOptions.None keeps empty entries, such as one after a trailing
				// delimiter; the empty and length checks in the loop drop them.
				string[] strHL7Segments = _HL7Msg.Split(new string[]{segmentDelimiter}, StringSplitOptions.None);

				int iKount;
				iKount = strHL7Segments.Length;

				// The first record becomes the root element without being checked against the name
				// list or the SKIP text. It has no length guard either, so it must be at least
				// three characters long for splitFileds.
				strHL7Segments[0] = strHL7Segments[0].Replace("\n","");
				strHL7Segments[0] = strHL7Segments[0].TrimStart(); 

				XmlNode oParent = _HL7XML.AppendChild(parseSegment(strHL7Segments[0]));

				XmlElement xmlElement1 = (System.Xml.XmlElement)oParent;
				// Each output gets a fresh random GUID attribute on its root.
				xmlElement1.SetAttribute("guid", System.Guid.NewGuid().ToString());

				String segName = oParent.Name;
				String oldSegName = segName;
				// The cursor into the template starts at the first PIT node and moves in step with
				// oParent, the cursor into the output.
				XmlNode oStructParent = _HL7XMLStructure.SelectSingleNode("//PIT");

				String skipStruct = "";

				XmlNode oSkipStruct = _HL7XMLStructure.SelectSingleNode("//SKIP");

				if(oSkipStruct != null)
				{
					// SKIP's text is searched by substring, so any element name contained in it,
					// e.g. PIT003 within "PIT003 PIT004", is dropped.
					skipStruct = oSkipStruct.InnerText;
				}

				if (oStructParent == null)
				{

					throw new Exception("HL7XML Structure definition not found!");
				}

				for(int i=1;i<iKount;i++)
				{

					strHL7Segments[i] = strHL7Segments[i].Replace("\n","");


					// Only leading blanks are dropped, so trailing padding keeps each record long
					// enough to reach the end of its last fixed slice in splitFileds.
					strHL7Segments[i] = strHL7Segments[i].TrimStart();


					// Splitting on the field delimiter only serves to take the first piece for the
					// name check.
					string[] sSegFlds = strHL7Segments[i].Split(new char[]{_fieldDelimiter});

					// The name check is a substring search of the comma list, so a first piece of
					// "001" is accepted because it occurs inside "PIT001,". Records failing any of
					// the three checks are skipped without error.
					if ((validSegments.IndexOf(sSegFlds[0].Trim()) != -1) && (strHL7Segments[i] !="") && (strHL7Segments[i].Length >=3))
					{

																																						
						XmlNode oSegment = parseSegment(strHL7Segments[i]);

						if (oSegment != null)
						{
							
							segName = oSegment.Name;

							// Records whose element name occurs in the SKIP text are parsed but
							// never added to the output.
							if(skipStruct.IndexOf(segName) <= -1)
							{
								// Only a direct child of the current template node matches, since
								// segName is used as a relative XPath name.
								XmlNode oTemp = oStructParent.SelectSingleNode(segName);

								if (oTemp != null)
								{
									// Both cursors descend into the new record, so the next record
									// is first tried as its child. With a template PIT > PIT001 >
									// PIT003 and records PIT001, PIT003, PIT003, the second PIT003
									// finds no PIT003 under PIT003, climbs once to PIT001 and is
									// added as a sibling of the first.
									oParent = oParent.AppendChild(oSegment);
									oStructParent = oStructParent.SelectSingleNode(segName);
								}
								else
								{
									if((oStructParent != null)&&(oParent != null))
									{
										// Both cursors climb one level and the same record is
										// retried through i-- below. This repeats until a template
										// level accepts the record or a cursor runs out.
										oStructParent = oStructParent.ParentNode;
										oParent = oParent.ParentNode;
									}

									if((oParent == null)||(oStructParent == null))
									{
										// Climbing past the document yields null. If the record's
										// name exists in the template under a parent, that parent
										// is reported as the missing record; otherwise the message
										// is reported as not matching the template.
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
			catch(Exception e)
			{
				throw e;
			}		
		}
		/// <summary>
		/// this is used to output node
		/// </summary>
		/// <param name="nav"></param>
		private void OutputNode(System.Xml.XPath.XPathNavigator nav) 
		{
			// Each visited node's name, attributes included, is appended with a trailing comma;
			// text nodes have an empty name and add a bare comma.
			validSegments = validSegments + nav.Name + ",";
			if (nav.HasAttributes) 
			{
				nav.MoveToFirstAttribute();

				do 
				{
					OutputNode(nav);
				} while (nav.MoveToNextAttribute());

			// Returning to the owning element is required before the child walk, because the
			// attribute walk left the navigator on an attribute.
			nav.MoveToParent();
			}

			if (nav.HasChildren)
			{
				nav.MoveToFirstChild();

				do 
				{
					OutputNode(nav);
				} while (nav.MoveToNext());

			// Restoring the navigator to the node it arrived on lets the caller's MoveNext
			// continue from the right node.
			nav.MoveToParent();
			}

		}

		#region getSegments
		private void getSegments(XmlDocument xmlDoc)
		{
			XPathNavigator xPathNav;
			xPathNav = xmlDoc.CreateNavigator();

			XPathNodeIterator xNode;
			// Every PIT node in the template is walked, so names from all of them are merged into
			// one list.
			xNode = xPathNav.Select("//PIT");

			while (xNode.MoveNext())
			{
				OutputNode(xNode.Current);
			}

		}
		# endregion getSegments

		private XmlNode parseSegment(string sSegment)
		{
			// Doubled quote pairs and ESC characters are removed before slicing, so each removed
			// character shifts every later column left and changes what splitFileds reads at its
			// fixed positions.
			sSegment = sSegment.Replace("\"\"","");

			string sHexValue =  new String('\x1b',1);

			sSegment = sSegment.Replace(sHexValue,"");

			sSegment = splitFileds(sSegment);

			// splitFileds joins values with '|', so any '|' inside a sliced value also splits here
			// and adds an extra field.
			string [] sSegElms = sSegment.Split(new Char[]{Convert.ToChar("|")});

			// The three-character record code gets a PIT prefix, e.g. "001" becomes element
			// PIT001, matching the template's element names.
			string sSegName = "PIT" + sSegElms[0].Trim();

			if (sSegName != "")
			{
				XmlNode oSegment = _HL7XML.CreateNode(
					System.Xml.XmlNodeType.Element,
					sSegName,
					null);

				int iKount = sSegElms.Length;

				for(int i=1;i<iKount;i++)
				{
					sSegElms[i] = sSegElms[i].Trim();
					// Children are named by position, e.g. PIT001.2. Empty values return null and
					// are left out, so numbering keeps gaps instead of shifting.
					XmlNode oSegField = parseField(sSegName + "." + i.ToString(),sSegElms[i]);
						
					if(oSegField != null)
					{
						XmlNode oXmlSegField = oSegment.AppendChild(oSegField);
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
		/// Chooses a layout by the first three characters and copies fixed column ranges with
		/// Substring(start, length), trimming each and joining them with '|' after the code. A
		/// record shorter than its last range throws ArgumentOutOfRangeException; for "001" the
		/// last range starts at 66 and is 10 long, so the record needs at least 76 characters.
		/// Unknown codes return the code alone, giving an element with no fields.
		/// </summary>
		private string splitFileds(string sSegment)
		{

			switch(sSegment.Substring(0,3).Trim())
			{
				case "001":
					string sSendingNationalProviderNumber = sSegment.Substring(4,57);
					string sProviderLevelOfCertification = sSegment.Substring(63,2);
					string sProviderID = sSegment.Substring(66,10);

					return sSegment.Substring(0,3).Trim() + "|" + sSendingNationalProviderNumber.Trim() + "|" + sProviderLevelOfCertification.Trim() + "|" + sProviderID.Trim();
			
				case "003":
					string sPaymentStyleCode         = sSegment.Substring(23,4);
					string sStateRegulatoryProgramID = sSegment.Substring(39,10);
					string sOnsetOfCurrentIllness    = sSegment.Substring(60,8);
					return sSegment.Substring(0,3).Trim() +  "|" + sPaymentStyleCode.Trim() + "|" + sStateRegulatoryProgramID.Trim() + "|" + sOnsetOfCurrentIllness.Trim();
				
				case "004":

					string sStartingDayOfTreatmentPeriod              = sSegment.Substring(13,5);
					string sArchAssessmentMedParameter                = sSegment.Substring(29,10);
					string sEncounterDateOfSeriouslyIllnessIrjuryDate = sSegment.Substring(40,8);
					string sInterruptedCourseOfTreatment              = sSegment.Substring(54,10);
					string sMedicaidContractNumber                    = sSegment.Substring(65,8);
					
					return sSegment.Substring(0,3).Trim() + "|" + sStartingDayOfTreatmentPeriod.Trim() + "|" + sArchAssessmentMedParameter.Trim() + "|" + sEncounterDateOfSeriouslyIllnessIrjuryDate.Trim() + "|" + sInterruptedCourseOfTreatment.Trim() + "|" + sMedicaidContractNumber.Trim();

				case "006":
					string sInterStatePlanType    = sSegment.Substring(16,5);
					string sMedicaidMemberPlanNum = sSegment.Substring(31,32);
					return sSegment.Substring(0,3).Trim() + "|" + sInterStatePlanType.Trim() + "|" + sMedicaidMemberPlanNum.Trim();

				case "010":
					// Columns 4 to 34 are split on single spaces into name, address and city. "A B
					// C" gives A, B and C; a fourth word is dropped and a double space yields an
					// empty part.
					string sNameOfSendingPrvideOrPractice = sSegment.Substring(4,31).Trim();
					string[] arr = sNameOfSendingPrvideOrPractice.Split(Convert.ToChar(" "));
					string sProviderName = "";
					string sPrvAddress = "";
					string sPrvCity = "";
					if (arr.Length > 0)
					{
						sProviderName = arr[0];
						if (arr.Length > 1)
						{
							sPrvAddress = arr[1];
							if (arr.Length > 2)
							{
								sPrvCity = arr[2];
							}
						}
					}

					string sPrvState = sSegment.Substring(39,5);
					string sPrvzip = sSegment.Substring(49,8);
					return sSegment.Substring(0,3).Trim() + "|" + sProviderName.Trim() + "|" + sPrvAddress.Trim() + "|" + sPrvCity.Trim() + "|" + sPrvState.Trim() + "|" + sPrvzip.Trim();
					
				case "020":
					
					string sSetId = sSegment.Substring(4,11);

					string sLastName = sSegment.Substring(16,30);

					string sSocialSecurityNumber = sSegment.Substring(47,15);

					// Takes everything from column 63 to the end, so the record must be at least
					// 63 characters long; an exactly 63-character record gives an empty last
					// value.
					string sSecondInsurlastname = sSegment.Substring(63,sSegment.Length - 63);
					
					return sSegment.Substring(0,3).Trim() + "|" + sSetId.Trim() + "|" + sLastName.Trim() + "|" + sSocialSecurityNumber.Trim() + "|" + sSecondInsurlastname.Trim() ;

				case "021":

					string sPatSetId = sSegment.Substring(4,11);

					string sPatLastName = sSegment.Substring(16,30);

					string sPatSocialSecurityNumber = sSegment.Substring(47,13);

					string sSsuppslastname = sSegment.Substring(60,sSegment.Length - 60);

					return sSegment.Substring(0,3).Trim() + "|" + sPatSetId.Trim() + "|" + sPatLastName.Trim() + "|" + sPatSocialSecurityNumber.Trim() + "|" + sSsuppslastname.Trim();
				
				case "100":

					// Everything from column 26 on is split at the first comma into location and
					// room, so "W3,12" gives W3 and 12; text without a comma leaves the room
					// empty.
					string sMedicalRecordID = sSegment.Substring(26,sSegment.Length - 26);
					
					string sPatientLoc = sMedicalRecordID.IndexOf(",") > -1 ? sMedicalRecordID.Substring(0,sMedicalRecordID.IndexOf(",")) : sMedicalRecordID;

					string sRoom = "";

					if (sMedicalRecordID.IndexOf(",") > -1)
					{
						sRoom = sMedicalRecordID.Substring(sMedicalRecordID.IndexOf(",") + 1,sMedicalRecordID.Length-1-sMedicalRecordID.IndexOf(","));
					}

					return sSegment.Substring(0,3).Trim() + "|" + sPatientLoc.Trim() + "|" + sRoom.Trim();

				case "101":
					string sMedicalRecordID1 = sSegment.Substring(27,sSegment.Length - 27);
					return sSegment.Substring(0,3).Trim() + "|" + sMedicalRecordID1.Trim();

				case "104":

					string sGroupPolicyNumber = sSegment.Substring(37,10);


					string sOthers = sSegment.Substring(56,1);
					string sDays = sSegment.Substring(57,2);
					string sDate = sSegment.Substring(68,1);

					return sSegment.Substring(0,3).Trim() + "|" + sGroupPolicyNumber.Trim() + "|" + sOthers.Trim() + "|" + sDays.Trim() + "|" + sDate.Trim();

				case "105":

					string sGroupName = sSegment.Substring(36,sSegment.Length - 36);

					return sSegment.Substring(0,3).Trim() + "|" + sGroupName.Trim();

				case "110":

					string sSecondInsuredOthersGroupPolicyNumber = sSegment.Substring(19,sSegment.Length - 19);
					return sSegment.Substring(0,3).Trim() + "|" + sSecondInsuredOthersGroupPolicyNumber.Trim();

				case "111":

					string sThirdInsuredOthersGroupPolicyNumber = sSegment.Substring(4,16);
					string sGroupPolicyNumber1 = sSegment.Substring(20,sSegment.Length - 20);
					return sSegment.Substring(0,3).Trim() + "|" + sThirdInsuredOthersGroupPolicyNumber.Trim() + "|" + sGroupPolicyNumber1.Trim();

				case "112":

					string sThirdInsuredOthersGroupPolicyNumber1 = sSegment.Substring(20,sSegment.Length - 20);
					return sSegment.Substring(0,3).Trim() + "|" + sThirdInsuredOthersGroupPolicyNumber1.Trim();

				case "115":

					string sSecondInsuredOthersGroupName = sSegment.Substring(26,32);
					string sOthersGroupName = sSegment.Substring(59,sSegment.Length - 59);
					return sSegment.Substring(0,3).Trim() + "|" + sSecondInsuredOthersGroupName.Trim() + "|" + sOthersGroupName.Trim();

				case "121":

					string sGroupNumber = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sGroupNumber.Trim();

				case "122":
					string sOthersBenefitPlans = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sOthersBenefitPlans.Trim();

				case "123":

					string sThirdInsuredOthersGroupName = sSegment.Substring(26,32);
					string sOthersGroupName1 = sSegment.Substring(60,sSegment.Length - 60);
					return sSegment.Substring(0,3).Trim() + "|" + sThirdInsuredOthersGroupName.Trim() + "|" + sOthersGroupName1.Trim();

				case "130":

					string sThirdinsuredOthersGroupNumber = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sThirdinsuredOthersGroupNumber.Trim();

				case "131":

					string sInsuredOthersGroupEmployeeName = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sInsuredOthersGroupEmployeeName.Trim();

				case "201":

					string sOthersMembershipID = sSegment.Substring(20,sSegment.Length - 20);
					return sSegment.Substring(0,3).Trim() + "|" + sOthersMembershipID.Trim();

				case "203":

					string sOthersHMOContractNumber = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sOthersHMOContractNumber.Trim();

				case "204":

					string sRUG_II = sSegment.Substring(26,10);
					string sGroupNumber1 = sSegment.Substring(38,sSegment.Length - 38);
					return sSegment.Substring(0,3).Trim() + "|" + sRUG_II.Trim() + "|" + sGroupNumber1.Trim();
				
				case "205":

					string sThirdInsuredOthersGroupNumber1 = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sThirdInsuredOthersGroupNumber1.Trim();

				case "206":

					string sRug_III = sSegment.Substring(26,10);
					string sGroupNumber2 = sSegment.Substring(38,sSegment.Length - 38);

					return sSegment.Substring(0,3).Trim() + "|" + sRug_III.Trim() + "|" + sGroupNumber2.Trim();

				case "207":

					string sThirdInsuredOthersGroupEmployerName = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sThirdInsuredOthersGroupEmployerName.Trim();

				case "208":

					string sPatientsSexualOrientation = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sPatientsSexualOrientation.Trim();

				case "210":

					string sVICISClientId = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sVICISClientId.Trim();

				case "211":

						string sEmrId = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sEmrId.Trim();

				case "212":

					string sEClinicNumber = sSegment.Substring(26,sSegment.Length - 26);
					return sSegment.Substring(0,3).Trim() + "|" + sEClinicNumber.Trim();

				case "301":

					// Codes 301 and 311 keep everything after the code as one value, apart from
					// any '|' in it, which parseSegment then splits into further fields.
					string sMshSegmentDetails = sSegment.Substring(3,sSegment.Length - 3);
					return sSegment.Substring(0,3).Trim() + "|" + sMshSegmentDetails.Trim();

				case "311":
					string sMrgSegments = sSegment.Substring(3,sSegment.Length - 3);
					return sSegment.Substring(0,3).Trim() + "|" + sMrgSegments.Trim();

				default:					
					return sSegment.Substring(0,3).Trim();
			}
		}

		/// <summary>
		/// The value is stored whole; component or subcomponent delimiters inside it are not split
		/// here.
		/// </summary>
		private XmlNode parseField(string sSegmentName, string sField)
		{

			if ((sSegmentName != "") && (sField != ""))
			{

				XmlNode oSegment = _HL7XML.CreateNode(System.Xml.XmlNodeType.Element,sSegmentName,null);

				storeData(sField,oSegment);

				return oSegment;
			}
			else
			{
				return null;
			}
			
		}

		private XmlNode parseComponent(String sSegmentName, string sField)
		{

			if ((sSegmentName != "") && (sField != ""))
			{

				XmlNode oSegment = _HL7XML.CreateNode(System.Xml.XmlNodeType.Element,sSegmentName,null);

				string[] sFields = sField.Split(new char[]{_subcomponentDelimiter});

				int iKount = sFields.Length;

				if (iKount == 1)
				{
					storeData(sField,oSegment);

					}
				else
				{
						
					for (int i=0;i<iKount;i++)
					{
							
						sFields[i] = sFields[i].Trim();
						XmlNode oSegField = parseSubComponent(sSegmentName + "." + (i+1).ToString(),sFields[i]);
							
						if (oSegField != null)
						{
							XmlNode oSegFields = oSegment.AppendChild(oSegField);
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

		private void storeData(string sData,XmlNode oNode)
		{
			// Trimming first means surrounding spaces never decide the numeric test.
			sData = sData.Trim();
			
			// Numeric-looking values are stored as plain text. The pattern takes one leading '-',
			// '.' or digit, more digits, then at most one '-' or '.' followed by digits. "12.50"
			// and "-5" match, while "1.2.3" fails and goes to CDATA.
			if (Regex.IsMatch(sData,@"^([-]|[.]|[-.]|[0-9])[0-9]*([-.][0-9]+)?$"))
			{
				oNode.InnerText = sData;
			}
			else
			{
				// Other text goes through the escaping helper built from this message's delimiters
				// and is wrapped in CDATA.
				XmlCDataSection xmlCDataSecSeg = _HL7XML.CreateCDataSection(_myEscape.unescape(sData));
				oNode.AppendChild(xmlCDataSecSeg);
			}
		}

		#region properties

		public string msgHL7
		{
			// Returns the message as given to the constructor.
			get {return _HL7Msg;}
		}

		public XmlDocument msgXML
		{
			// The parsed tree after a successful callParseMsg, or the <errors> document after a
			// failed one.
			get {return _HL7XML;}
		}

		
		#endregion properties
	}
}
