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
		public string ClinicalNoteTypes { get { return Get<string>(); } set { Set(value); } }
	}

	public class ListUserSettingFactory : ObjectFactoryView<ListUserSetting>
	{
		public ListUserSettingFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
