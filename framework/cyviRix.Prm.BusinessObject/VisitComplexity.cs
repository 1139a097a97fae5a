using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// VisitComplexity (business object, written from its callers).
	/// </summary>
	public class VisitComplexity : GeneralObject
	{

	}

	public class VisitComplexityFactory : ObjectFactoryView<VisitComplexity>
	{
		public VisitComplexityFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
