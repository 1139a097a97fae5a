using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// RemarkType (business object, written from its callers).
	/// </summary>
	public class RemarkType : GeneralObject
	{

	}

	public class RemarkTypeFactory : ObjectFactoryView<RemarkType>
	{
		public RemarkTypeFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
