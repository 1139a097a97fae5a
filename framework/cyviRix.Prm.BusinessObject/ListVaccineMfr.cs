using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListVaccineMfr (business object, written from its callers).
	/// </summary>
	public class ListVaccineMfr : GeneralObject
	{

	}

	public class ListVaccineMfrFactory : ObjectFactoryView<ListVaccineMfr>
	{
		public ListVaccineMfrFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
