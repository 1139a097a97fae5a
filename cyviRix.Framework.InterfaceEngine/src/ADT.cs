/*
 * Builds outbound HL7 message XML for a patient or an appointment, and reads an inbound PID
 * segment into a patient. GenerateMessage loads the patient or appointment, then emits segments in
 * a fixed order. PID comes first, then PV1 and PV2 for an appointment and one IN1 per insurance in
 * the account's current period. GT1 follows for the responsible party, then PD1 for the primary
 * provider, and MRG for merges and deletes. Two callbacks give the generator responsible-party
 * fields and prior values taken from a context XML.
 */
using System;
using Neo.Core;
using log4net;

using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Xml;
using cyviRix.Framework.Util;
using cyviRix.Framework.Exceptions;
using cyviRix.Framework;
using System.Xml;

namespace cyviRix.Framework.InterfaceEngine
{
  class ADT : IInterfaceProcessor
  {
    #region Units Implementation

    public string GenerateMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion,
      Guid objectUid, string objectType, string actionType, string context, Guid hl7ActionTypeObject)
    {
      HL7Generator hl7 = new HL7Generator(messageXmlDefintion);

      // Load the patient including all segments. 
      objectContext.FetchObjectGraph<Patient>("LoadPatient", objectUid);

      Appointment appointment = null;
      Patient patient = null;
      Account account = null;
      // An appointment supplies its own patient and account; any other object type is loaded as a
      // patient, and the patient's main account (IsMain true) is used.
      if (objectType == "Appointment")
      {
        appointment = (Appointment)objectContext.GetObjectFromTable("Appointment", objectUid, null,
          ObjectContext.LoadRules.RelatedFullLoad | ObjectContext.LoadRules.ThrowException);
        patient = appointment.Patient;
        account = appointment.Account;
      }
      else
      {
        patient = (Patient)objectContext.GetObjectFromTable("Patient", objectUid, null,
          ObjectContext.LoadRules.RelatedFullLoad | ObjectContext.LoadRules.ThrowException);
        account = patient.Person.AccountPerson.FindUnique("IsMain", true);
      }

      hl7.Generate("PID", patient);
      if (appointment != null)
      {
        hl7.Generate("PV1", appointment);
        hl7.Generate("PV2", appointment);
      }

      // Insurance segments come only from the account period covering the current time; with no
      // such period no IN1 is written, but GT1 still is.
      AccountPeriod accountPeriod = account.GetAccountPeriod(DateTime.Now);

      if (accountPeriod != null)
      {
        foreach (AccountInsurance accountInsurance in accountPeriod.GetOrderedInsuranceList())
        {
          // Each insurance gets one new IN1 segment, and the Generate calls below pass that
          // element, so plan, insured party, insurance, guarantor and employer fields land in the
          // same segment.
          XmlElement segment1 = hl7.AddSegment("IN1");
          hl7.Generate(segment1, "IN1", accountInsurance.PersonInsurancePlan);

          // Need to go into a different table for the Responsible Party
          hl7.Generate(segment1, "IN1", "InsuredParty", accountInsurance.PersonInsurancePlan,
            new HL7Generator.GetFieldValueDelegate(GetResponsiblePartyFieldValue));

          hl7.Generate(segment1, "IN1", accountInsurance);
          // The data type name passed here is the runtime class name of the responsible party
          // object.
          hl7.Generate(segment1, "IN1", account.AccountResponsibleParty.GetType().Name, account.AccountResponsibleParty,
            new HL7Generator.GetFieldValueDelegate(GetResponsiblePartyFieldValue));

          PersonEmployer personEmployer = accountInsurance.PersonInsurancePlan.Person.GetEmployer(DateTime.Now);
          if (personEmployer != null)
          {
            hl7.Generate(segment1, "IN1", personEmployer.Employer);
          }
        }
      }

      hl7.Generate((XmlElement)null, "GT1", "ResponsibleParty", account.AccountResponsibleParty,
        new HL7Generator.GetFieldValueDelegate(GetResponsiblePartyFieldValue));
      hl7.Generate("GT1", account.AccountResponsibleParty);

      // An employer is looked up only when the responsible party has a person uid set.
      if (account.AccountResponsibleParty.PersonUid != Guid.Empty)
      {
        PersonEmployer personEmployer = account.AccountResponsibleParty.Person.GetEmployer(DateTime.Now);
        if (personEmployer != null)
        {
          hl7.Generate("GT1", personEmployer.Employer);
        }
      }

      if (patient.ProviderUid != Guid.Empty)
      {
        hl7.Generate("PD1", patient.Provider.Person);
      }

      // For merges and deletes the context string is parsed as XML, and each MRG field named X
      // reads the text of Context/X through GetPriorFieldValue.
      if ((actionType == "MergePatient") || (actionType == "DeletePatient"))
      {
        hl7.Generate((XmlElement)null, "MRG", "Prior", new XmlLib(context), new HL7Generator.GetFieldValueDelegate(GetPriorFieldValue));
      }

      return hl7.XmlMessage.ToString();
    }

    public void ConsumeMessage(ObjectContext objectContext, MessageXmlDefinition messageXmlDefintion, MessagesToConsume message)
    {
      HL7Consumer consumer = new HL7Consumer(objectContext, messageXmlDefintion, message.XmlMessage);
      consumer.Consume("PID", typeof(PatientFactory));
    }

    public bool HandleErrors
    {
      get
      {
        return false;
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// A field name such as "Address.City" reads City from the address: Address for a corporation,
    /// Address1 for a person. Returns null when the column is not in the map. That map belongs to
    /// the address for an address field, otherwise to the person or corporation.
    /// </summary>
    protected string GetResponsiblePartyFieldValue(string fieldName, string formatString, object data)
    {
      string[] parts = fieldName.Split('.');

      // Must be a person or corporation
      IEntityObject responsibleParty = (IEntityObject)data;

      IEntityObject entity;
      // A null PersonUid marks a corporation; otherwise the person is read.
      if (responsibleParty.IsDBNullValue("PersonUid"))
      {
        entity = (IEntityObject)responsibleParty.GetProperty("Corporation");
      }
      else
      {
        entity = (IEntityObject)responsibleParty.GetProperty("Person");
      }
      IEntityMap map = ObjectContext.EntityMapFactory.GetMap(entity.GetType());

      // Might have to change these if we change the privates in the entity map 
      if (parts[0] == "Address")
      {
        entity = (IEntityObject)(responsibleParty.IsDBNullValue("PersonUid") ? entity.GetProperty("Address") : entity.GetProperty("Address1"));
        map = ObjectContext.EntityMapFactory.GetMap(entity.GetType());
        fieldName = parts[1];
      }

      bool foundColumn = false;
      // Worked example: for a person and "Address.City", entity becomes Address1 and fieldName
      // becomes "City", which must be a column of Address1's map. A name like "Phone.Number" keeps
      // its dot, matches no column and yields null.
      foreach (string column in map.Columns)
      {
        if (column == fieldName)
        {
          foundColumn = true;
          break;
        }
      }

      if (!foundColumn)
        return null;

      return HL7Generator.GetFieldValue(fieldName, formatString, entity);
    }

    protected string GetPriorFieldValue(string fieldName, string formatString, object data)
    {
      XmlLib xmlLib = (XmlLib)data;

      // A missing node gives null; found text is passed through the generator's formatter with
      // formatString.
      XmlNode node = xmlLib.GetNode("Context/" + fieldName);

      if (node == null)
        return null;

      data = node.InnerText;
      return HL7Generator.Formatter(formatString, data);
    }

    #endregion



  }
}
