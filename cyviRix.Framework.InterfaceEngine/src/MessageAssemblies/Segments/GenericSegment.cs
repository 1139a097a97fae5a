// The writer of a segment with no class of its own (missing class, written from ProcessorMessageBase.CreateSegments): each
// HL7FieldMapping's FieldName is read on the action object's entity and written at its XPath, e.g. FieldName
// "Person.LastName", XPath "//PID.5.1" gives <PID><PID.5 Type="Element"><PID.5.1 Type="Sub Component">DOE</PID.5.1></PID.5></PID>.
using System;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments
{
	public class GenericSegment : SegmentBase
	{
		public GenericSegment(string segmentName, HL7MessageType messageType, XmlNode fieldMapping)
			: base(segmentName, messageType, fieldMapping)
		{
		}

		public override string GenerateMessage(ObjectContext objectContext, Guid hl7ActionTypeObjectUid)
		{
			HL7ActionTypeObject ato = new HL7ActionTypeObjectFactory(objectContext).FindObject(hl7ActionTypeObjectUid);
			IEntityObject entity = objectContext.GetObjectFromTable(ato.ObjectType, ato.ObjectUid, null, ObjectContext.LoadRules.ObjectFirst);
			if (entity == null)
				throw new NoDataFoundException("No " + ato.ObjectType + " " + ato.ObjectUid + " for segment " + SegmentName, GetType().Name);
			return Render(entity, ato.ObjectType);
		}

		/// <summary>
		/// The segment element for one entity; a FieldName starting with the entity's own name is read from the entity itself.
		/// Empty values are left out.
		/// </summary>
		protected string Render(IEntityObject entity, string entityName)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement segment = (XmlElement)doc.AppendChild(doc.CreateElement(SegmentName));
			foreach (XmlNode mapping in _fieldMapping.SelectNodes("HL7FieldMapping"))
			{
				string fieldName = mapping.Attributes[0].Value;
				if (fieldName.StartsWith(entityName + "."))
					fieldName = fieldName.Substring(entityName.Length + 1);
				string value = FormatValue(entity.GetPropertyPath(fieldName, false));
				if (value == "" || mapping.Attributes.Count < 2)
					continue;

				string[] names = mapping.Attributes[1].Value.TrimStart('/').Split('.');
				XmlElement parent = segment;
				for (int i = 2; i <= names.Length; i++)
				{
					string name = string.Join(".", names, 0, i);
					XmlElement child = (XmlElement)parent.SelectSingleNode(name) ?? (XmlElement)parent.AppendChild(doc.CreateElement(name));
					child.SetAttribute("Type", i == 2 ? "Element" : "Sub Component");
					parent = child;
				}
				parent.AppendChild(doc.CreateCDataSection(value));
			}
			return doc.OuterXml;
		}

		private static string FormatValue(object value)
		{
			if (value is NeoDate)
				value = ((NeoDate)value).HasValue ? (object)((NeoDate)value).DateTime : null;
			if (value is DateTime)
			{
				DateTime date = (DateTime)value;
				return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyyMMdd" : "yyyyMMddHHmmss");
			}
			return value == null ? "" : value.ToString();
		}
	}
}
