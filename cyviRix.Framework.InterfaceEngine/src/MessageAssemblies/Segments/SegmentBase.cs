// The base of the outbound segment writers ProcessorMessageBase.CreateSegments makes, one per HL7Segment of the partner's
// mapping (missing class, written from its callers).
using System;
using System.Xml;
using Neo.Core;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments
{
	public abstract class SegmentBase : IInterfaceSegment
	{
		protected HL7MessageType _messageType;
		protected XmlNode _fieldMapping;

		protected SegmentBase(string segmentName, HL7MessageType messageType, XmlNode fieldMapping)
		{
			SegmentName = segmentName;
			_messageType = messageType;
			_fieldMapping = fieldMapping;
		}

		public string SegmentName { get; private set; }

		public abstract string GenerateMessage(ObjectContext objectContext, Guid hl7ActionTypeObjectUid);
	}
}
