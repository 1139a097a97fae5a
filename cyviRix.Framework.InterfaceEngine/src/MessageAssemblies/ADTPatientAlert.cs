/*
 * Consumes an inbound HL7 ADT alert message for a patient and turns the notes under its PID
 * segment into PRM tasks or alert remarks. First it checks that the partner may receive, and it
 * loads the field mapping table and the message XML. Next it reads the patient identity fields
 * through the mapping, optionally runs the A04 processor so the patient exists, and resolves the
 * patient with FindPatient. Each NTE note of type "T" becomes an urgent Task message addressed to
 * every member of a configured user group. Other notes create or update one Alert remark on the
 * person. Most failures are logged through logErrors and end the run; a run that reaches the end
 * is marked successful.
 */
using System;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using Neo.Framework;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using log4net;
using log4net.Core;
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    class ADTPatientAlert :ADTBase, IInterfaceProcessor
    {
        /// <summary>
        /// Outbound generation is not done by this processor; it returns an empty string.
        /// </summary>
        public override String GenerateMessage(ObjectContext parentObjectContext, MessageXmlDefinition messageXmlDefinition, Guid objectUid, string objectType, string actionType,string messageContextXML,Guid hL7ActionTypeObjectUid)
        {
           return "";
        }
        public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefinition, MessagesToConsume message)
        {
            // Nothing is read or changed unless the partner message is set to Receive; the
            // rejection is logged under the "ADTA04" event code.
            if (!message.HL7PartnerMessage.Receive)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, string.Format("HL7 Message Partner for this message is not set to Receive."), "ADTA04", objectContext, message.HL7MessageUid));
                return;
            }
            _objContext = objectContext;
            PersonFactory personFactory = new PersonFactory(objectContext);
            XmlDocument messageMappingTable = new XmlDocument();
            XmlDocument messageXmlDoc = new XmlDocument();

            Guid errorMessageUid = Guid.Empty;
            errorMessageUid = message.HL7MessageUid;

            // Both documents must be present before LoadXml runs; otherwise the message is logged
            // as empty and processing stops.
            if (message.XmlMessage == null || messageXmlDefinition.FieldMappingTable == null)
            {
                string errorMessage = "XMLMessage contains no data. " + message.HL7MessageUid.ToString();
                LogError.LogToInterfaceEngineLog_Error(errorMessage);
                logErrors.LogErrorMessage(new HL7InterfaceException(0, string.Format("XMLMessage contains no data"), "ADTA04", objectContext, errorMessageUid));
                return;
            }

            messageMappingTable.LoadXml((messageXmlDefinition.FieldMappingTable).ToString());
            // Carriage returns and line feeds are stripped from the message text before it is
            // parsed.
            messageXmlDoc.LoadXml(message.XmlMessage.ToString().Replace("\r", "").Replace("\n", ""));
            Patient patient = null;

            // Each field takes two steps: GetHL7AttributeValue resolves where the mapping table
            // says the field lives, and GetHL7FieldValue reads that location from the parsed
            // message.
            string patientId = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.ExternalID']", messageMappingTable), messageXmlDoc);
            // Leading zeros are dropped, so "000123" becomes "123"; the ExternalID lookup below
            // and the match target both use this trimmed form.
            patientId = patientId.TrimStart('0');
            string mrn = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.AlternateId']", messageMappingTable), messageXmlDoc);
            // CleanMRN takes mrn by ref and normalises it in place.
            ProcessorMessageBase.CleanMRN(ref mrn);
            string ssn = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.SocialSecurityNumber']", messageMappingTable), messageXmlDoc);
            string dob = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.Birthdate']", messageMappingTable), messageXmlDoc);
            string lastName = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.LastName']", messageMappingTable), messageXmlDoc);
            string firstName = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'PID']/HL7FieldMapping[@FieldName = 'Person.FirstName']", messageMappingTable), messageXmlDoc);

            // Unless the mapping table sets DontAutocreatePatients, the whole message first goes
            // through the A04 processor. The changes are saved so that the patient can be found by
            // ExternalID straight afterwards.
            bool dontAutocreatePatients = GetMessageOption(messageMappingTable, "DontAutocreatePatients");
            if (!dontAutocreatePatients)
            {
                ADT04 adt04Processor = new ADT04();
                adt04Processor.ConsumeMessage(objectContext, messageXmlDefinition, message);
                objectContext.SaveChanges();
                patient = new PatientFactory(objectContext).FindFirst("ExternalID = {0}", patientId);
                // If the patient still does not exist after A04 processing, the method returns
                // without logging an error and without marking the message successful.
                if (patient == null)
                    return;
            }

            bool requirePatientExternalIdMatch = GetMessageOption(messageMappingTable, "RequirePatientExternalIdMatch");

            PatientMatchTargets patientMatchTargets = new PatientMatchTargets();
            patientMatchTargets.KeyValuePairs["SocialSecurityNumber"] = ssn;
            patientMatchTargets.KeyValuePairs["ExternalID"] = patientId;
            patientMatchTargets.KeyValuePairs["MedicalRecordNumber"] = mrn;
            patientMatchTargets.KeyValuePairs["BirthDate"] = dob;
            patientMatchTargets.KeyValuePairs["LastName"] = lastName;
            patientMatchTargets.KeyValuePairs["FirstName"] = firstName;
            // The flag is passed as the string "True" or "False", because KeyValuePairs holds
            // strings.
            patientMatchTargets.KeyValuePairs["RequirePatientExternalIdMatch"] = Convert.ToString(requirePatientExternalIdMatch);

            string errorMessage2 = "";
            // A false result means the match itself failed and errorMessage2 explains why. A true
            // result with a null patient means no patient matched.
            bool success = FindPatient(patientMatchTargets, out patient, out errorMessage2);
          
            if (!success)
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage2, message.MessageEvent, objectContext, message.HL7MessageUid));
                return;
            }

            if (patient == null)
            {
                errorMessage2 = string.Format("Patient not found External ID: {0}, LastName: {1}, FirstName: {2} , SSN: {3}", patientId, lastName, firstName, ssn);
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage2, message.MessageEvent, objectContext, errorMessageUid));
                return;
            }
            // The path is relative to the document, so it selects the NTE elements under PID under
            // the root MSH element.
            XmlNodeList patientNoteNodes = messageXmlDoc.SelectNodes("MSH/PID/NTE");

            foreach (XmlNode noteNode in patientNoteNodes)
            {
                // The note fields are read relative to the current NTE node, not to the whole
                // message.
                string message1 = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'NTE']/HL7FieldMapping[@FieldName = 'Remark']", messageMappingTable), noteNode);
                string messageType = CommonBase.GetHL7FieldValue(GetHL7AttributeValue("//ADT/HL7Segment[@type = 'NTE']/HL7FieldMapping[@FieldName = 'Type']", messageMappingTable), noteNode);
                
                // The type is compared without regard to case, so "t" also creates a task.
                if (messageType.Equals("T", StringComparison.OrdinalIgnoreCase))
                {
                    Message tasks = new MessageFactory(objectContext).CreateObject();
                    tasks.Person = patient.Person;
       
                    ListMessageUrgency urgency = new ListMessageUrgencyFactory(objectContext).FindFirst("Name = 'Urgent'");
                    tasks.MessageUrgency = urgency;

                    ListMessageType type = new ListMessageTypeFactory(objectContext).FindFirst("Name = 'Task'");
                    tasks.MessageType = type;

                    // The "Patient updation alert" subtype is looked up under the Task type and is
                    // created there on first use.
                    ListMessageSubType subType = new ListMessageSubTypeFactory(objectContext).FindFirst("Name = 'Patient updation alert' AND MessageTypeUid = {0}", type.MessageTypeUid);
                    if (subType == null)
                    {
                        subType = new ListMessageSubTypeFactory(objectContext).CreateObject();
                        subType.Name = "Patient updation alert";
                        subType.MessageType = type;
                    }

                    tasks.MessageSubType = subType;

                    tasks.Header = message1;
                    tasks.CreatedDate = DateTime.Now;

                    // The recipient group is named by a UserGroupName attribute on the mapping
                    // table's root element. If it is missing, the method returns at this point and
                    // skips any notes that remain.
                    if (messageMappingTable.DocumentElement.Attributes["UserGroupName"] == null)
                    {
                        errorMessage2 = "User Group Name not configurated in Partner Message";
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage2, message.MessageEvent, objectContext, message.HL7MessageUid));
                        return;
                    }

                    string UserGroupName = messageMappingTable.DocumentElement.Attributes["UserGroupName"].Value;
                    ListUserGroup userGroup = new ListUserGroupFactory(objectContext).FindFirst("Name={0}", UserGroupName) as ListUserGroup;
                    if (userGroup == null)
                    {
                        errorMessage2 = string.Format("User Group Name not found in PRM - {0}", UserGroupName);
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage2, message.MessageEvent, objectContext, message.HL7MessageUid));
                        return;

                    }

                    // An existing group with no members is treated as an error, because the task
                    // would have no recipients.
                    IEntityObjectList<UserGroupMember> userGroupMemberList = new UserGroupMemberFactory(objectContext).Find("UserGroupUid={0}", userGroup.UserGroupUid);
                    if (userGroupMemberList.Count == 0)
                    {
                        errorMessage2 = string.Format("User not mapped in PRM for the User Group Name - {0}", UserGroupName);
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage2, message.MessageEvent, objectContext, message.HL7MessageUid));
                        return;
                    }

                    foreach (UserGroupMember userGroupMember in userGroupMemberList)
                    {
                        // A MessageUser link is created for a member only when none is found for
                        // that message and user pair.
                        MessageUser messageUser = new MessageUserFactory(objectContext).FindFirst("MessageUid={0} AND UserUid={1}", tasks.MessageUid, userGroupMember.MemberUserUid);
                        if (messageUser == null)
                        {
                            messageUser = new MessageUserFactory(objectContext).CreateObject();
                            messageUser.UserUid = userGroupMember.MemberUserUid;
                            messageUser.Message = tasks;
                        }
                    }


                }
                else
                {
                    // Exactly one remark type named Alert must exist; none or several stops
                    // processing of all remaining notes.
                    IEntityObjectList<RemarkType> remarkTypes = new RemarkTypeFactory(objectContext).Find("RemarkType='Alert'");
                    if (remarkTypes.Count == 0)
                    {
                        errorMessage2 = "Remark Type not found";
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage2, message.MessageEvent, objectContext, message.HL7MessageUid));
                        return;
                    }

                    if (remarkTypes.Count > 1)
                    {
                        errorMessage2 = "Duplicate Remark Type found";
                        logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage2, message.MessageEvent, objectContext, message.HL7MessageUid));
                        return;
                    }
                    // Notes with empty text produce no remark.
                    if (!string.IsNullOrEmpty(message1))
                    {
                        bool demographic = false;
                        bool billing = false;
                        bool scheduling = false;
                        // "D" sets demographic, "A" sets billing and "S" sets scheduling. An empty
                        // type sets all three flags, while any other letter leaves all three
                        // false.
                        if (messageType.Equals("D", StringComparison.OrdinalIgnoreCase))
                        {
                            demographic = true;
                        }
                        if (messageType.Equals("A", StringComparison.OrdinalIgnoreCase))
                        {
                            billing = true;
                        }
                        if (messageType.Equals("S", StringComparison.OrdinalIgnoreCase))
                        {
                            scheduling = true;
                        }
                        else if (string.IsNullOrEmpty(messageType))
                        {
                            demographic = true;
                            billing = true;
                            scheduling = true;
                        }

                        // The first lookup asks for a system-created remark (CreatedByUid is NULL)
                        // on this person with the same type and flags, whose Message matches the
                        // note text through like.
                        Remark remark = new RemarkFactory(objectContext).FindFirst("OwnerType = 'cyviRix.Prm.BusinessObject.Person' AND Owner ={0} AND RemarkType={1} and Message like {2} AND DemographicType={3} AND BillingType ={4} AND CreatedByUid = NULL AND SchedulingType={5}", patient.Person,remarkTypes[0],message1,demographic,billing,scheduling);
                        if (remark == null)
                        {
                            // The fallback matches on the text before the first '$', trimmed and
                            // wrapped in wildcards; "Fall risk $ ward 3" becomes "%Fall risk%".
                            // This lets a note whose trailing detail has changed find the earlier
                            // remark.
                            remark = new RemarkFactory(objectContext).FindFirst("OwnerType = 'cyviRix.Prm.BusinessObject.Person' AND Owner ={0} AND RemarkType={1} and Message like {2} AND DemographicType={3} AND BillingType ={4} AND CreatedByUid = NULL AND SchedulingType={5}", patient.Person, remarkTypes[0], "%" + message1.Split('$')[0].Trim() + "%", demographic, billing, scheduling);
                            // When the fallback finds a remark with different text, the text is
                            // replaced and saved at once.
                            if (remark != null && message1!=remark.Message)
                            {
                                    remark.Message = message1;
                                    objectContext.SaveChanges();
                                
                            }                            
                            else
                            {
                                // The new remark is owned by the patient's Person and carries the
                                // same type and flags that the lookups used.
                                Remark newRemark = new RemarkFactory(objectContext).CreateObject();
                                newRemark.CreatedDateTime = DateTime.Now;
                                newRemark.Owner = patient.Person;
                                newRemark.OwnerType = "cyviRix.Prm.BusinessObject.Person";                                
                                newRemark.RemarkType = remarkTypes[0];
                                newRemark.Message = message1;
                                newRemark.DemographicType = demographic;
                                newRemark.BillingType = billing;
                                newRemark.SchedulingType = scheduling;
                            }
                        }
                    }
                }
            }

            // By this point the only source of text in errorMessage2 is FindPatient, because every
            // other assignment is followed by a return. Any such text turns the run into a logged
            // error instead of a success.
            if (!string.IsNullOrEmpty(errorMessage2))
            {
                logErrors.LogErrorMessage(new HL7InterfaceException(0, errorMessage2, message.MessageEvent, objectContext, errorMessageUid));
                return;
            }
            // The message is marked successful only when every note has been handled without an
            // early return.
            LogError.SetMessageSuccess(objectContext, message.HL7MessageUid);
        }
        public bool HandleErrors
        {
            // This processor always reports true.
            get { return true; }
        }
    }
}
