using System;
using System.Collections.Generic;
using System.Xml;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// A list of uids kept as XML in a settings column (&lt;list&gt;&lt;item Uid="..."&gt;...&lt;/item&gt;&lt;/list&gt;); each item keeps its
	/// element for the settings nested in it (business object helper, written from its callers).
	/// </summary>
	public class UidList
	{
		public List<item> items = new List<item>();

		public class item
		{
			public Guid Uid;
			public XmlElement Element;
		}

		/// <summary>The items of the XML's root element; an empty list for empty text.</summary>
		public static UidList Parse(string xml)
		{
			var list = new UidList();
			if (string.IsNullOrWhiteSpace(xml))
				return list;
			var doc = new XmlDocument();
			doc.LoadXml(xml);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				var element = node as XmlElement;
				if (element != null && element.HasAttribute("Uid"))
					list.items.Add(new item { Uid = new Guid(element.GetAttribute("Uid")), Element = element });
			}
			return list;
		}
	}
}
