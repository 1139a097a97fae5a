/*
 * Builds claims XML for a batch as a string; eClaimFileUid is passed by ref.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
	public interface IXMLClaimGenerator
	{
		string GenerateXMLClaims(string claimBatchUid, IDBContext dbContext, ref Guid eClaimFileUid, IXmlWriterStream debugLog);
	}
}
