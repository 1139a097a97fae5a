using System;
using Neo.Core;
using Neo.Framework;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// ProviderSignature (business object, written from its callers).
	/// </summary>
	public class ProviderSignature : GeneralObject
	{
		public byte[] Signature { get { return Get<byte[]>(); } set { Set(value); } }
	}

	public class ProviderSignatureFactory : ObjectFactoryView<ProviderSignature>
	{
		public ProviderSignatureFactory(ObjectContext contextObject) : base(contextObject)
		{
		}
	}
}
