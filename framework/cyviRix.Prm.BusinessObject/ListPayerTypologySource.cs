using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListPayerTypologySource (business object, written from its callers).
	/// </summary>
	public class ListPayerTypologySource : GeneralObject
	{
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public Guid PayerTypologySourceUid { get { return Get<Guid>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }

		public static class Fields
		{
			/// <summary>
			/// Equals the Code property name; renaming the property without this string leaves
			/// callers that use the constant out of step.
			/// </summary>
			public const string Code = "Code";
		}
	}

	public class ListPayerTypologySourceFactory : ObjectFactoryView<ListPayerTypologySource>
	{
		public ListPayerTypologySourceFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
