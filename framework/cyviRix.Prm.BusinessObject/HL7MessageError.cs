using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// HL7MessageError (business object, written from its callers).
	/// </summary>
	public class HL7MessageErrorBase : GeneralObject
	{
		public string Error { get { return Get<string>(); } set { Set(value); } }
		public int ErrorCode { get { return Get<int>(); } set { Set(value); } }
		/// <summary>
		/// HL7Message.GenerateATOError fills this with the cast status. ErrorCode is a separate int
		/// that method never sets.
		/// </summary>
		public long ErrorStatus { get { return Get<long>(); } set { Set(value); } }
		public HL7Message HL7Message { get { return GetRelated<HL7Message>(); } set { SetRelated(value); } }
		public Guid HL7MessageErrorUid { get { return Get<Guid>(); } set { Set(value); } }
		public Guid HL7MessageUid { get { return Get<Guid>(); } set { Set(value); } }
		public DateTime LastModifiedDate { get { return Get<DateTime>(); } set { Set(value); } }
		/// <summary>
		/// GenerateATOError sets this only when given a non-empty action type object uid.
		/// </summary>
		public Guid ActionTypeObjectUid { get { return Get<Guid>(); } set { Set(value); } }

		public static class PropertyNames
		{
			/// <summary>
			/// This must stay equal to the HL7MessageUid property name.
			/// </summary>
			public const string HL7MessageUid = "HL7MessageUid";
		}
	}

	/// <summary>
	/// This class adds nothing. HL7MessageErrorFactory creates this type, and HL7Message builds
	/// instances of it.
	/// </summary>
	public class HL7MessageError : HL7MessageErrorBase
	{

	}

	public class HL7MessageErrorFactory : ObjectFactoryView<HL7MessageError>
	{
		public HL7MessageErrorFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
