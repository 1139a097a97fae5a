// Stands in for Microsoft.Ink.Recognizers (Tablet PC SDK): the handwriting recognizers installed, none here.
namespace Microsoft.Ink
{
	public class Recognizers
	{
		/// <summary>
		/// No recognizer is installed on a machine without pen input.
		/// </summary>
		public int Count
		{
			get { return 0; }
		}
	}
}
