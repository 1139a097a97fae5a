// Stands in for Microsoft.Ink.TextInput.TextInputPanel (Tablet PC Text Input Panel), which is not installed here.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Ink.TextInput
{
	public class TextInputPanel : IDisposable
	{
		/// <summary>
		/// Fails as the COM class does where no Text Input Panel is registered.
		/// </summary>
		public TextInputPanel()
		{
			throw new COMException("Class not registered: no Text Input Panel on this machine", unchecked((int)0x80040154));
		}

		public void Dispose()
		{
		}
	}
}
