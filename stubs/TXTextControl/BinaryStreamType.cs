// Stands in for TXTextControl.BinaryStreamType (TX Text Control): the binary formats a document is saved in; only PDF here.
namespace TXTextControl
{
	public enum BinaryStreamType
	{
		AdobePDF
	}
}
