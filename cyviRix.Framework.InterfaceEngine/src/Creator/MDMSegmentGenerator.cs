using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Collections;
using Neo.Core;
using Neo.Framework;

using cyviRix.Prm.BusinessObject;

namespace cyviRix.Framework.InterfaceEngine.Creator
{
	public class MDMSegmentGenerator : SegmentGeneratorBase
	{
       public string missingFields;    // List of the fields that were Required but not filled in by the program.
       private Guid sPersonUid;        // PersonUid of the person record to generate the MDM message for
       private Guid sVisitUid;         // VisitUid of the visit to generate the MDM message for
       private Guid sProviderUid;      // ProviderUid of the visit to generate the MDM message for
       private String HL7PartnerMessageUid;   // HL7 PartnerMessage record corresponding to the provider and the message type and event type
       private XmlDocument newDoc;     // XML Document for which the XML structure is generated
	   public int setID;               // SetID defines the sequeunce of multiple segments
       private ObjectContext objContext;
       private Guid sVisitProcedureUid;
       private Guid sObservationOrderUid;
       private String attachmentUid;
            

      /* Constructor */
	public MDMSegmentGenerator(ObjectContext objectContext)
	{
	   	missingFields="";
		setID=1;
		objContext = objectContext;
	}
            
     /* This function is called from the InterfaceEngine to Generate the XML Segments. Returns the XML Document generated. */
      public String GenerateXMLSegments(String sPersonUid, String sHL7PartnerMessageUid, String sVisitUid, 
                                        String sAttachmentUid, String sObservationOrderUid) 
      {
         // A null or malformed UID string throws here, before any output is built.
         this.sPersonUid = new Guid(sPersonUid);
         this.sVisitUid = new Guid(sVisitUid);	
         this.HL7PartnerMessageUid = sHL7PartnerMessageUid;
         attachmentUid = sAttachmentUid;
         this.sObservationOrderUid = new Guid(sObservationOrderUid);
         String message = null;

         HL7PartnerMessageFactory hl7PartnerMsgFactory = new HL7PartnerMessageFactory(objContext);
         HL7PartnerMessage hl7PartnerMsg = hl7PartnerMsgFactory.FindUnique("HL7PartnerMessageUid = {0}", this.HL7PartnerMessageUid);

         //MDM Results are saved as FieldMappingTable in Message Type ORU in DB
         if ((hl7PartnerMsg.MessageType == "ORU") && (hl7PartnerMsg.SendFunction == "MDMT02"))
         {
             message = hl7PartnerMsg.FieldMappingTable;
         }
         else if (hl7PartnerMsg.MessageType.StartsWith("MDM"))
         {
             message = hl7PartnerMsg.FieldMappingTable;
         }

         VisitFactory factory = new VisitFactory(objContext);
         Visit v = factory.FindUnique("VisitUid = {0}", this.sVisitUid);
         if (v != null)
         {
             // The rendering provider is preferred. When the visit is not found, sProviderUid
             // keeps its earlier value.
             if (v.RenderingProviderUid == Guid.Empty)
             {
                 sProviderUid = v.ProviderUid;
             }
             else
             {
                 sProviderUid = v.RenderingProviderUid;
             }

         }

         if (!string.IsNullOrEmpty(message))
         {
            _fieldMapping.LoadXml(message);   // FieldMappingTable containing segments structure is loaded in fieldMapping XML Doc
         }
         else
         {
            missingFields="No XML structure in DB for the partner with UID = "+HL7PartnerMessageUid;
            // An empty string signals a missing map. "Error" signals a map with no segments.
            // missingFields holds the reason in both cases.
            return "";
         }

         _fieldMapping.PreserveWhitespace = false;	//Set Whitespaces as False
         
         //Find all the Segments in the XML
         XmlNode rootNode = _fieldMapping.DocumentElement;
         // "//" matches HL7Segment at any depth, in document order, and that order fixes the
         // segment order in the output.
         XmlNodeList elementList = rootNode.SelectNodes("//HL7Segment");
         if(elementList.Count==0)
         {
            missingFields = "Could not find any segment XML structure with HL7Segment element.";
            return "Error";
         }

         // this newDoc is used to save the XML structure with data
         newDoc = new XmlDocument();
         newDoc.LoadXml("<root></root>");

         //Loop through all the Segments one by one
         for (int i=0; i<elementList.Count; i++)
         {
           //Check for Single or Multiple Instance of the structure
           if(((XmlElement)elementList[i]).GetAttribute("multiple") == "True")
           {
              // Multiple segments are built exactly like single ones. The shown code never changes
              // setID after the constructor.
              getMultipleSegment((XmlElement)elementList[i]);
           }
           else
           {
              getSingleSegment((XmlElement)elementList[i]);
           }
         }

         return newDoc.OuterXml;
      }
      
      /* Called by GenerateXMLSegments() to process the segments whose attribute indicates that they contain multiple containers */
      private void getMultipleSegment(XmlElement segmentCallElement)
      {
         string segmentType = segmentCallElement.GetAttribute("type");
         // segmentType is read but not used before delegating.
         getSingleSegment(segmentCallElement);
      }


      /* Called by GenerateXMLSegments() to processs the segments */
      private void getSingleSegment(XmlElement segmentCallElement)
      {
         //Fetch the Segment type
         string segmentType = segmentCallElement.GetAttribute("type");

         //Create a new Element of type SegmentType and append to the generated XML document
         XmlElement element = newDoc.CreateElement(segmentType);
         element.SetAttribute("Type", "Segment");
         newDoc.DocumentElement.AppendChild(element);

         //Get the child elements of the SegmentCall Element
         XmlNodeList childElementList = segmentCallElement.ChildNodes;

         //Create an element for each child element
         for (int i=0; i<childElementList.Count; i++)
         {
            if(childElementList[i].NodeType == XmlNodeType.Element)
            {
              XmlElement x=(XmlElement)childElementList[i];
              element.AppendChild(getElement(x));
            }
         }
      }//method getSingleSegment
      
      
      /*Called by getSingleSegment() to process the Element */      
      private XmlElement getElement(XmlElement xElement)
      {
          string fieldName = "";
          string data = "";
          // Slashes are removed to make a valid element name: "PID/5" becomes "PID5".
          string elementName = xElement.GetAttribute("XPath").Replace("/","");
          
          //Create new element
          XmlElement element = newDoc.CreateElement(elementName);

          // Any child node, text included, makes this composite. Only element children produce
          // sub-components.
          if (xElement.HasChildNodes)	// then it is a composite element i.e. contains sub-components
          {
             element.SetAttribute("Type", "Composite Element");
             for (int j = 0; j < xElement.ChildNodes.Count; j++)
             {
                if (xElement.ChildNodes[j].NodeType == XmlNodeType.Element)
                {
                   XmlElement childElement=(XmlElement)(xElement.ChildNodes[j]);   // References the child element

                   //Create the subPath
                   string subPath = childElement.GetAttribute("XPath").Replace("/","");

                   XmlElement subElement = newDoc.CreateElement(subPath);
                   subElement.SetAttribute("Type", "Sub Component");
                   
                   //Fetch the Data and Validate it
                   fieldName = childElement.GetAttribute("FieldName");
                   data = fetchData( fieldName );
                   // Validation runs before sizing, so the length limits apply to the formatted
                   // value, such as the date string.
                   data = makeOfRequiredSize(validateData(data,childElement),childElement);
                   
                   //Append the data to the Element created
                   if(data != "")
                   {
                      // CDATA keeps characters such as '<' and '&' in values without escaping.
                      XmlNode childNode = newDoc.CreateCDataSection(data)	;
                      subElement.AppendChild(childNode);
                   }		      
                   else if (childElement.GetAttribute("Required") == "True")
                   {
                      // Entries accumulate as "name-->field, ", so the list always ends with a
                      // trailing comma and space.
                      missingFields += subPath + "-->" + fieldName + ", ";
                   }
                   
                   element.AppendChild(subElement);
                }
             }
          }
          else	// It is a single element not containg any sub-component
          {
             element.SetAttribute("Type", "Element");
             fieldName = xElement.GetAttribute("FieldName");
             data = fetchData( fieldName );
             data = makeOfRequiredSize(validateData(data,xElement),xElement);
             if(data != "")
             {
                 XmlNode childNode = newDoc.CreateCDataSection(data);
                 element.AppendChild(childNode);
             }
             // Not available in XML then Required field compilation - missing fields
             else if ((xElement.GetAttribute("Required") == "True") && (data == ""))
             {
                missingFields += elementName + "-->" + fieldName + ", ";
             }
          }//else    not composite element
          return element;              
      }//method getElement
		
	/**
	* FetchData method - Getting the data values from the different objects and classes
	**/

	private string fetchData(string fieldName)
    {
        // Any other exception in this method yields "", so a failed lookup shows as an empty field
        // and, if Required, is listed in missingFields.
        try
        {
            if (fieldName == "") { return ""; }
            if (fieldName == "SetID") { return setID.ToString(); }

            int dotIndex = fieldName.IndexOf('.');
            // A name with no dot, or one starting with a dot, is emitted as a literal value. "ORU"
            // becomes "ORU".
            if (dotIndex < 1) { return fieldName; }

            String tableName = fieldName.Substring(0, dotIndex);
            String columnName = fieldName.Substring(dotIndex + 1);
            String columnValue = "";

            AttachmentFactory attachmentFactory = new AttachmentFactory(objContext);
            Attachment attachment = (Attachment)attachmentFactory.FindFirst("AttachmentUid = {0}", attachmentUid);

            AttachmentGroupFactory attachmentGroupFactory = new AttachmentGroupFactory(objContext);
            AttachmentGroup attachmentGroup = (AttachmentGroup)attachmentGroupFactory.FindFirst("AttachmentGroupUid = {0}", attachment.AttachmentGroupUid);
            MessageAA messageAAMessageAA = null;
            MessageNote messageNote = null;
            // The presence of a group selects the signed path. Its absence selects the
            // rejected-document path, which loads MessageAA and MessageNote only when the map's
            // root is MDM and HCHBSpecific is set.
            if (attachmentGroup != null)
            {
                RelAttachmentGroupFactory relAttachmentGroupFactory = new RelAttachmentGroupFactory(objContext);
                RelAttachmentGroup relAttachmentGroup = (RelAttachmentGroup)relAttachmentGroupFactory.FindFirst("AttachmentGroupUid = {0}", attachmentGroup.AttachmentGroupUid);

                MessageAAFactory messageAAFactory = new MessageAAFactory(objContext);
                messageAAMessageAA = (MessageAA)messageAAFactory.FindFirst("RelAttachmentGroupUid = {0}", relAttachmentGroup.RelAttachmentGroupUid);
            }
            else
            {
                _fieldMapping.PreserveWhitespace = false;   //Set Whitespaces as False

                //Find all the Segments in the XML
                XmlElement rootNode = (XmlElement)_fieldMapping.SelectSingleNode("MDM");
                if (rootNode != null)
                {
                    bool isHCHBSpecific = this.GetMessageOption(_fieldMapping, "HCHBSpecific");
                    if (isHCHBSpecific == true)
                    {                        
                        try
                        {
                            using (DataSet ds = objContext.DbDataStore.FetchDataSet("cus_GetRejecteddocument", "@Attachmentuid", attachmentUid))
                            {
                                foreach (DataRow dr in ds.Tables[0].Rows)
                                {
                                    // Each row overwrites both records, so only the last row
                                    // returned by cus_GetRejecteddocument is used. The MessageUid
                                    // is read from the column at index 6.
                                    messageAAMessageAA = (MessageAA)new MessageAAFactory(objContext).FindFirst("MessageUid = {0}", dr[6].ToString());
                                    messageNote = (MessageNote)new MessageNoteFactory(objContext).FindFirst("MessageUid = {0}", dr[6].ToString());
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            // A failure in the stored procedure returns this text as the field
                            // value instead of an empty string.
                            return "Error while creating MDM Message for rejected document " + err.Message;
                        }
                    }
                }
            }
            switch (tableName)
            {
                case "Provider":
                    ProviderFactory providers = new ProviderFactory(objContext);
                    Provider provider = (Provider)providers.FindUnique("PersonUid = {0}", this.sProviderUid);
                    columnValue = provider.GetPropertyPath(columnName, false) != null ? provider.GetPropertyPath(columnName, false).ToString() : "";
                    break;
                case "Patient":
                    PatientFactory patients = new PatientFactory(objContext);
                    Patient patient = (Patient)patients.FindUnique("PersonUid = {0}", this.sPersonUid);
                    columnValue = patient.GetPropertyPath(columnName, false) != null ? patient.GetPropertyPath(columnName, false).ToString() : "";
                    break;
                case "ObservationOrder":
                    ObservationOrderFactory observationOrders = new ObservationOrderFactory(objContext);
                    ObservationOrder ob = (ObservationOrder)observationOrders.FindUnique("ObservationOrderUid = {0}", this.sObservationOrderUid);
                    columnValue = ob.GetPropertyPath(columnName, false) != null ? ob.GetPropertyPath(columnName, false).ToString() : "";
                    break;
                case "VisitProcedure":
                    observationOrders = new ObservationOrderFactory(objContext);
                    ob = (ObservationOrder)observationOrders.FindUnique("ObservationOrderUid = {0}", this.sObservationOrderUid);
                    // The procedure is reached through the observation order and must also belong
                    // to this visit, or the lookup finds nothing.
                    this.sVisitProcedureUid = ob.VisitProcedureUid;
                    VisitProcedureFactory visitOrders = new VisitProcedureFactory(objContext);
                    VisitProcedure vo = (VisitProcedure)visitOrders.FindUnique("VisitProcedureUid = {0} AND VisitUid = {1}", this.sVisitProcedureUid, this.sVisitUid);
                    columnValue = vo.GetPropertyPath(columnName, false) != null ? vo.GetPropertyPath(columnName, false).ToString() : "";
                    break;
                case "AttachmentGroup":
                    if (attachmentGroup != null)
                    {
                        if (columnName == "Name")
                        {
                            columnValue = attachmentGroup.GetProperty(columnName) != null ? attachmentGroup.GetPropertyPath(columnName, false).ToString() : "";
                            break;
                        }
                        else if (columnName == "DocumentCompletionStatus")
                        {
                            // The completion status is fixed by whether a group exists: "Signed"
                            // here, "Rejected" in the branch below.
                            columnValue = "Signed";
                            break;
                        }
                        break;
                    }
                    else
                    {
                        if (attachmentGroup == null)
                        {
                            if (columnName == "DocumentCompletionStatus")
                            {
                                columnValue = "Rejected";
                                break;
                            }
                            if (columnName == "Notes")
                            {
                                // When no rejected-document row was found, messageNote is null,
                                // and the exception ends in the catch above as "".
                                columnValue = messageNote.Note.ToString() != null ? messageNote.Note.ToString() : "";
                                break;
                            }
                        }
                        break;
                    }
                case "RawAttachment":
                    RawAttachmentFactory rawAttachmentFactory = new RawAttachmentFactory(objContext);
                    RawAttachment ra = (RawAttachment)rawAttachmentFactory.FindFirst("AttachmentUid = {0}", attachmentUid);

                    // A Base64 value grows by a third, so 3 bytes become 4 characters. A MaxLength
                    // on this field will truncate the encoded text.
                    if (columnName == "AttachmentContent.Base64")
                    {
                        byte[] contentBytes = ra.AttachmentContent;
                        string base64String = Convert.ToBase64String(contentBytes);
                        columnValue = base64String;
                        break;
                    }
                    else
                    {
                        columnValue = ra.GetPropertyPath(columnName, false) != null ? ra.GetPropertyPath(columnName, false).ToString() : "";
                        break;
                    }
                case "MessageAA":
                    if (columnName == "LastModifiedDate")
                    {
                        columnValue = messageAAMessageAA.LastModifiedDate.ToString();
                    }
                    break;
                default:
                    columnValue = "";
                    break;
            }
            return columnValue;
        }
        catch(Exception)
        {
            return ""; 
        }
    }

    /* Called by getElement() to validate the data retreived. This function checks for the validations such as Date Format / Request Format etc */
      private string validateData(string data, XmlElement xElement)
      {
          // With no Type attribute, the value skips formatting, but makeOfRequiredSize still
          // applies.
          string type = xElement.GetAttribute("Type");
          
          if(type == "")
              return data;
          
          string list;
          
          //Read the MaxLength for the Element
          string attValue = xElement.GetAttribute("MaxLength");
          int MaxLength=0 ;
          // Here MaxLength only decides whether phone punctuation is stripped.
          if(attValue!="")
             MaxLength = (int.Parse(attValue));
          
          //Depending on the type, do some modifications to the data fetched
          switch (type)
          { 
            case "Date":
              if(data=="") return ""	;
              list = xElement.GetAttribute("Format");
              DateTime date;     
              // DateTime.Parse throws on text it cannot read. Only fetchData catches exceptions,
              // so this one escapes GenerateXMLSegments.
              date = DateTime.Parse(data);
              switch (list)
              {
                 case "YYYYMMDD":
                    data = date.ToString(base.STANDARD_DATE_ONLY_FORMAT);
                  break;
                 case "YYYYMMDDHHMM":
                    data = date.ToString("yyyyMMddHHmm");
                  break;
                 default:
                    data = date.ToString(base.STANDARD_DATE_FORMAT);
                  break;
              }
              break;
            case "Select":
              list = xElement.GetAttribute("List");
              // Both the value and the list are upper-cased, so matching ignores case and mapped
              // results come out upper-case. With list "m-Male,f-Female,else-Other", the value "f"
              // becomes "FEMALE".
              data = mapValue(data.ToUpper(), list.ToUpper() );
              break;
            
            case "Phone":
              // Punctuation is stripped only when MaxLength is exactly 10. "(555) 123-4567"
              // becomes "5551234567".
              if(MaxLength==10)
                data = data.Replace("-","").Replace("(","").Replace(")","").Replace(" ","");
              break;
          }//switch
         return data;
      }//method		

      /* This function maps the value to another Value either for single value or for list of values. */       
      private string mapValue(string data, string list)
      {
             char[] compSep = {','};
             string[] comp = list.Split(compSep);
             Hashtable values = new Hashtable();
             
             for (int j=0; j<comp.Length;j++)// parse the comma seprated values
             {
                 // Each entry splits on its last '-', so keys may hold hyphens: "A-B-1" maps key
                 // "A-B" to "1". An entry with no '-' or a repeated key throws here, and the
                 // exception is not caught on this path.
                 values.Add(comp[j].Substring(0, comp[j].LastIndexOf('-') ) , comp[j].Substring(comp[j].LastIndexOf('-')+1));
             }//for 
                             
             if (values.ContainsKey(data)) //if this value found
             {
                 data=(values[data]).ToString();
             }
             else if (values.ContainsKey("ELSE")) //else value
             {
                 // An unmatched value falls back to the ELSE entry. With no ELSE entry, the
                 // upper-cased input is returned unchanged.
                 data=(values["ELSE"]).ToString();
             }
             
             return data;
      }//method mapValue

      /* This function is uesd to make the data of the required size either by truncating it to the maximum size or emptying it when it is shorter than the minimum size */ 
      private string makeOfRequiredSize(string data, XmlElement xElement)
      {
          string sMaxLength = xElement.GetAttribute("MaxLength");
          string sMinLength = xElement.GetAttribute("MinLength");
          
          // Without MaxLength, MinLength is ignored as well.
          if (sMaxLength == "") { return data; }
          
          int maxLength = int.Parse(sMaxLength);
          
          int minLength = 0;
          
          if (sMinLength != "") { minLength = int.Parse(sMinLength); }
          
          // Truncation is checked before the minimum. With MaxLength 5, "ABCDEFG" becomes "ABCDE".
          // With MinLength 3, "AB" becomes "", which is then recorded as missing if Required.
          if (maxLength < data.Length) { return data.Substring(0, maxLength); }
          
          if (minLength > data.Length) { return ""; }
          
          return data;
      }//method makeOfRequiredSize

	}//class		
}//namespace	
