using System.Threading;
using System;

namespace Prm.Client.UtilityLibrary
{
	/// <summary>
	/// Sets the "PRMFormName" thread data slot for the current thread while the object lives; use
	/// in a using block.
	/// </summary>
	public class PrmThreadFormName : IDisposable
	{
		protected string originalName;
		public PrmThreadFormName(string name)
		{
			// save the old name to leave it as we found it
			originalName = Thread.GetData(Thread.GetNamedDataSlot("PRMFormName")) as string;
			// actually set the name
			Thread.SetData(Thread.GetNamedDataSlot("PRMFormName"), name);
		}

		/// <summary>
		/// When no earlier name was stored, the new name stays in the slot after disposal.
		/// </summary>
		public void Dispose()
		{
			if (!string.IsNullOrEmpty(originalName))
				Thread.SetData(Thread.GetNamedDataSlot("PRMFormName"), originalName);
		}
	}
}
