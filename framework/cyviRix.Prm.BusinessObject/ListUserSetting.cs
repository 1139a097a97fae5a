using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ListUserSetting (business object, written from its callers).
	/// </summary>
	public class ListUserSetting : GeneralObject
	{
		public UidList ClinicalNoteTypes { get { return UidList.Parse(Get<string>()); } }
	}

	public class ListUserSettingFactory : ObjectFactoryView<ListUserSetting>
	{
		public ListUserSettingFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
