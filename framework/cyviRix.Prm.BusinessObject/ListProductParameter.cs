using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListProductParameter (business object, written from its callers).
	/// </summary>
	public class ListProductParameter : GeneralObject
	{
		public Guid GuidValue { get { return Get<Guid>(); } set { Set(value); } }
		public bool Inactive { get { return Get<bool>(); } set { Set(value); } }
		public int IntegerValue { get { return Get<int>(); } set { Set(value); } }
		/// <summary>
		/// Nullable twin of IntegerValue: null means no value, while IntegerValue cannot tell an
		/// unset value from 0.
		/// </summary>
		public int? IntegerValueNull { get { return Get<int?>(); } set { Set(value); } }
		public string ParameterName { get { return Get<string>(); } set { Set(value); } }
		public string StringValue { get { return Get<string>(); } set { Set(value); } }
		public string XMLValue { get { return Get<string>(); } set { Set(value); } }

		public static class PropertyNames
		{
			/// <summary>
			/// These strings equal the property names; rename both together, or callers using the
			/// constants fall out of step.
			/// </summary>
			public const string GuidValue = "GuidValue";
			public const string ParameterName = "ParameterName";
		}
	}

	public class ListProductParameterFactory : ObjectFactoryView<ListProductParameter>
	{
		public ListProductParameterFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
