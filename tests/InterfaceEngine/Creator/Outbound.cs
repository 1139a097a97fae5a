using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using cyviRix.Tests.JobEngine;

namespace cyviRix.Tests.InterfaceEngine.Creator
{
	/// <summary>
	/// The rows an outbound message is generated from (patient, provider, visit, partner and its mapping, the action),
	/// written to the database of the CYVIRIX_DB_* variables; Dispose removes them and the messages and errors made from them.
	/// </summary>
	internal sealed class Outbound : IDisposable
	{
		public const string Assembly = ", InterfaceEngine";
		private readonly List<KeyValuePair<string, Guid>> rows = new List<KeyValuePair<string, Guid>>();
		private readonly List<Guid> partnerMessages = new List<Guid>();

		/// <summary>Inserts a row: the first pair is the key.</summary>
		public Guid Insert(string table, params object[] columnValues)
		{
			string[] columns = Enumerable.Range(0, columnValues.Length / 2).Select(i => (string)columnValues[2 * i]).ToArray();
			object[] values = Enumerable.Range(0, columnValues.Length / 2).Select(i => columnValues[2 * i + 1]).ToArray();
			Engine.Sql("INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (" +
				string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", values);
			rows.Add(new KeyValuePair<string, Guid>(table + "." + columns[0], (Guid)values[0]));
			return (Guid)values[0];
		}

		public Guid Person(string lastName, string firstName, DateTime? birthdate = null)
		{
			return Insert("Person", "PersonUid", Guid.NewGuid(), "LastName", lastName, "FirstName", firstName, "Birthdate", birthdate);
		}

		public Guid Patient(string externalId, string lastName = "Doe", string firstName = "Jane")
		{
			Guid person = Person(lastName, firstName, new DateTime(1980, 2, 1));
			return Insert("Patient", "PersonUid", person, "ExternalID", externalId);
		}

		public Guid Provider(string externalId, string lastName)
		{
			Guid person = Person(lastName, "Bob");
			return Insert("Provider", "PersonUid", person, "ExternalID", externalId, "UPIN", "U" + externalId);
		}

		public Guid Visit(Guid patient, Guid provider)
		{
			return Insert("Visit", "VisitUid", Guid.NewGuid(), "PatientUid", patient, "ProviderUid", provider, "VisitDate", new DateTime(2024, 3, 5));
		}

		/// <summary>A procedure of the visit with its diagnosis (a charge).</summary>
		public void Charge(Guid visit, string procedureCode, string diagnosisCode)
		{
			Guid procedure = Insert("ListProcedure", "ProcedureUid", Guid.NewGuid(), "ExternalID", "P" + procedureCode, "Code", procedureCode, "Name", "Office visit");
			Guid visitProcedure = Insert("VisitProcedure", "VisitProcedureUid", Guid.NewGuid(), "VisitUid", visit, "ProcedureUid", procedure, "Unit", 1, "DisplayOrder", 1);
			Guid diagnosis = Diagnosis(visit, diagnosisCode);
			Insert("VisitProcedureDiagnosis", "VisitProcedureDiagnosisUid", Guid.NewGuid(), "VisitProcedureUid", visitProcedure, "VisitDiagnosisUid", diagnosis, "DisplayOrder", 1);
		}

		public Guid Diagnosis(Guid visit, string code, int displayOrder = 1)
		{
			return Insert("VisitDiagnosis", "VisitDiagnosisUid", Guid.NewGuid(), "VisitUid", visit, "Code", code, "Name", "Diagnosis " + code, "DisplayOrder", displayOrder);
		}

		/// <summary>A partner with one message definition (type, event, processor class and field mapping); returns the message's uid.</summary>
		public Guid PartnerMessage(string externalId, string messageType, string messageEvent, Type processor, string fieldMapping)
		{
			Guid partner = Insert("HL7Partner", "HL7PartnerUid", Guid.NewGuid(), "ExternalId", externalId, "Name", "Test " + externalId);
			Guid message = Insert("HL7PartnerMessage", "HL7PartnerMessageUid", Guid.NewGuid(), "HL7PartnerUid", partner, "MessageType", messageType,
				"MessageEvent", messageEvent, "ProcessorAQN", processor.FullName + Assembly, "FieldMappingTable", fieldMapping);
			partnerMessages.Add(message);
			return message;
		}

		/// <summary>An action: the row the message processor generates a message for (MessagesToGenerate).</summary>
		public Guid Action(Guid partnerMessage, Guid objectUid, string objectType, string actionType, string contextXml = null)
		{
			return Insert("HL7ActionTypeObject", "HL7ActionTypeObjectUid", Guid.NewGuid(), "HL7PartnerMessageUid", partnerMessage, "ObjectUid", objectUid,
				"ObjectType", objectType, "ActionType", actionType, "MessageContextXML", contextXml);
		}

		/// <summary>The XML of the message generated for the object.</summary>
		public static XmlDocument Generated(Guid objectUid)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml((string)Engine.Scalar("SELECT XmlMessage FROM HL7Message WHERE OriginalObjectUid = @p0", objectUid));
			return document;
		}

		/// <summary>The error recorded for a failed action.</summary>
		public static string Error(Guid action)
		{
			return (string)Engine.Scalar("SELECT Error FROM HL7MessageError WHERE ActionTypeObjectUid = @p0", action);
		}

		public static bool Exists(string table, string keyColumn, Guid key)
		{
			return Convert.ToInt32(Engine.Scalar("SELECT COUNT(*) FROM " + table + " WHERE " + keyColumn + " = @p0", key)) > 0;
		}

		public void Dispose()
		{
			foreach (Guid message in partnerMessages)
			{
				Engine.Sql("DELETE FROM HL7MessageError WHERE HL7MessageUid IN (SELECT HL7MessageUid FROM HL7Message WHERE HL7PartnerMessageUid = @p0)", message);
				Engine.Sql("DELETE FROM HL7Message WHERE HL7PartnerMessageUid = @p0", message);
			}
			for (int i = rows.Count - 1; i >= 0; i--)
			{
				string[] tableKey = rows[i].Key.Split('.');
				Engine.Sql("DELETE FROM " + tableKey[0] + " WHERE " + tableKey[1] + " = @p0", rows[i].Value);
			}
		}
	}
}
