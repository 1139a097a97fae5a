using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ViewInterfaceMessageStructure (business object, written from its callers).
	/// </summary>
	public class ViewInterfaceMessageStructure : GeneralObject
	{

	}

	public class ViewInterfaceMessageStructureFactory : ObjectFactoryView<ViewInterfaceMessageStructure>
	{
		public ViewInterfaceMessageStructureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
