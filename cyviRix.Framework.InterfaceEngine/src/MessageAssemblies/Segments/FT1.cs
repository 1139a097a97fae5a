// The DFT charge segment (missing class, written from ProcessorMessageBase.SuperbillProceduresGenerated): one FT1 per
// procedure of the action object's superbill (or of the superbill of the action object's visit), each written like a
// GenericSegment, remembering the procedures it wrote.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Neo.Core;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments.HL7FieldData;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies.Segments
{
	public class FT1 : GenericSegment
	{
		public FT1(HL7MessageType messageType, XmlNode fieldMapping) : base("FT1", messageType, fieldMapping)
		{
		}

		public List<Guid> SuperbillProceduresGenerated { get; private set; }

		public override string GenerateMessage(ObjectContext objectContext, Guid hl7ActionTypeObjectUid)
		{
			HL7ActionTypeObject ato = new HL7ActionTypeObjectFactory(objectContext).FindObject(hl7ActionTypeObjectUid);
			Superbill superbill = ato.ObjectType == "Superbill"
				? new SuperbillFactory(objectContext).FindObject(ato.ObjectUid)
				: new SuperbillFactory(objectContext).FindFirst("VisitUid = {0}", ato.ObjectUid);
			if (superbill == null)
				throw new NoDataFoundException("No superbill for " + ato.ObjectType + " " + ato.ObjectUid, GetType().Name);

			SuperbillProceduresGenerated = new List<Guid>();
			StringBuilder sb = new StringBuilder();
			foreach (SuperbillProcedure procedure in new SuperbillProcedureFactory(objectContext).Find("SuperbillUid = {0}", superbill.SuperbillUid))
			{
				sb.Append(Render(procedure, "SuperbillProcedure"));
				SuperbillProceduresGenerated.Add(procedure.SuperbillProcedureUid);
			}
			return sb.ToString();
		}
	}
}
