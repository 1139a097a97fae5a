// One outbound segment of a message (missing interface, written from ProcessorMessageBase): its XML for an action object.
using System;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments
{
	public interface IInterfaceSegment
	{
		string GenerateMessage(ObjectContext objectContext, Guid hl7ActionTypeObjectUid);
	}
}
