namespace cyviRix.Prm.Client.UtilityLibrary
{
	using System;
	using System.Diagnostics;
	using System.Globalization;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	using Microsoft.Ink.TextInput;
	using Microsoft.Ink;

	using log4net;

	using cyviRix.Framework.Util;


	/// <summary>
	///	Generic utility functions and variables
	/// </summary>
	public class Utility
	{
		#region properties
		/// <summary>
		/// `true if the current application is an IDE (e.g. Visual Studio) design mode
		/// </summary>
		public static bool IsDesignMode
		{
			get
			{
				// The result is cached after the first call, so only the first read depends on the
				// executable path.
				if (!_designModeTested)
				{
					string executablePath = Application.ExecutablePath;
					// Lowercased so the match ignores case, whatever the case of the path on disk.
					executablePath = executablePath.ToLower();
					_isDesignMode = executablePath.IndexOf("devenv.exe") > -1;
					_designModeTested = true;
				}

				return _isDesignMode;
			}
		}

		/// <summary>
		/// log4net logger for the class
		/// </summary>
		protected static ILog logger = Logging.MyLogger;
		#endregion properties

		#region private data
		/// <summary>
		/// true, if the current application is an IDE (e.g. Visual Studio) design mode
		/// </summary>
		private static bool _isDesignMode;

		/// <summary>
		/// Used to avoid needlessly redoing the design mode check.
		/// </summary>
		private static bool _designModeTested;

		/// <summary>
		/// Indicates whether or not there are any recognizers installed.
		/// </summary>
		private static Microsoft.Ink.Recognizers recognizers;

		/// <summary>
		/// Indicates whether or not there is a text input panel installed.
		/// </summary>
		private static bool? hasTextInputPanel;
		#endregion private data

		#region public methods
		/// <summary>
		/// Try to create a TextInputPanel and catch it, if something fails as in TabletPC 
		/// </summary>
		/// <returns>bool indicating, whether or not it is possible instantiate a TextInputPanel</returns>
		public static bool HasTextInputPanel()
		{

			// The panel is created once, only to see whether it can be created, and is disposed
			// right away. The result is cached, so a failure is not retried.
			if (!hasTextInputPanel.HasValue)
			{
				try
				{
					// Disposing at once keeps a probe panel from staying alive.
					using (new TextInputPanel())
					{
						hasTextInputPanel = true;
					}
				}
				catch (Exception e)
				{
					// Any exception means no usable panel. It is logged at debug level only,
					// because the client can run without pen input.
					hasTextInputPanel = false;
					logger.Debug("Error trying to create the TextInputPanel - non fatal", e);
				}
			}

			return hasTextInputPanel.Value;
		}

		/// <summary>
		/// Returns a flag indicating whether or not there are installed recognizers on the machine.
		/// </summary>
		/// <returns>bool - true if the machine contains at least 1 recognizer.</returns>
		public static bool HasInkRecognizer()
		{
			// Only a successful creation is cached. After a failure, each call tries again and
			// returns false.
			if (recognizers == null)
			{
				try
				{
					recognizers = new Microsoft.Ink.Recognizers();
				}
				catch (Exception e)
				{
					logger.Debug("Error trying to create the Recognizers - non fatal", e);
					return false;
				}
			}

			// A Recognizers collection can be created with no recognizer in it, so the count
			// decides the result.
			return recognizers.Count > 0; 
		}

		/// <summary>
		/// Recursively sets cursor for control and subcontrols for the given <see cref="Control"/>
		/// </summary>
		/// <param name="c">the <see cref="Control"/>Control for which the cursor has to be set recursively</param>
		/// <param name="cursor">the <see cref="Cursor"/>Cursor to be activated</param>
		public static void SetCursor(Control c, Cursor cursor)
		{
			// Controls whose cursor is null are left unchanged. Their children are still visited
			// below.
			if (c.Cursor != null && c.Cursor != cursor)
			{
				c.Cursor = cursor;
			}
			// Recursion goes as deep as the control tree.
			foreach (Control sub in c.Controls)
			{
				SetCursor(sub, cursor);
			}
		}

		#region uility class to track GDI, USER objects
		/// <summary>
		/// A utility class to track GDI/USER handles.  Usage pattern is:
		/// 1. Use default constructor to set initial counts.
		/// 2. Call Dispose during cleanup to check that everything has been cleaned
		///     up correctly.  (call CheckCounts independently of handle cleanup)
		/// </summary>
		public class GuiHandleLeakTracker : IDisposable
		{
			/// <summary>
			/// GDI handle count when the counts were set
			/// </summary>
			private uint _GDICount;

			/// <summary>
			/// User handle count when the counts were set
			/// </summary>
			private uint _UserCount;

			/// <summary>
			/// Give a completion message box upon dispose
			/// </summary>
			private bool showCountsOnDispose;

			/// <summary>
			/// See Win32 API
			/// </summary>
			[DllImport("User32", CharSet=CharSet.Auto, SetLastError=true)]
			private static extern uint GetGuiResources(IntPtr hProcess, int uiFlags);

			/// <summary>
			/// Initializes a new instance of the GuiHandleLeakTracker class.
			/// </summary>
			public GuiHandleLeakTracker()
			{
				// The baseline is taken at construction, so handles created before this point are
				// not counted.
				SetCounts();
			}

			/// <summary>
			/// Initializes a new instance of the GuiHandleLeakTracker class.
			/// </summary>
			/// <param name="showCountsonDispose">
			/// Give a completion message box upon dispose
			/// </param>
			public GuiHandleLeakTracker(bool showCountsonDispose)
			{
				this.showCountsOnDispose = showCountsonDispose;
				SetCounts();			
			}

			/// <summary>
			/// Sets the handle counts.
			/// </summary>
			public void SetCounts()
			{
				// Can be called again to reset the baseline, for example after warm-up
				// allocations.
				_GDICount = this.GDIHandleCount;
				_UserCount = this.UserHandleCount;
			}

			/// <summary>
			/// Checks the handle counts against the values when
			/// the default constructor was called
			/// </summary>
			/// <param name="showMessage">
			/// If changes are present, show a message box
			/// </param>
			public void CheckCounts(bool showMessage)
			{
				// Both counts are unsigned, so a live count lower than the stored one does not
				// give a negative difference.
				uint gdi = this.GDIHandleCount - _GDICount;
				uint user = this.UserHandleCount - _UserCount;

				//
				// only display if there is an error
				//
				if( gdi != 0 || user != 0 )
				{
					// The message is built only when something differs. Without showMessage, a
					// difference has no visible effect.
					string msg = "GDI/User Counts differ:  GDI:" + gdi.ToString() + " User: " + user.ToString();
						
					if( showMessage )
						MessageBox.Show(null, msg, "GDI/User Handle Check");
				}
			}

			/// <summary>
			/// Returns the GDI Handle count for the running process
			/// </summary>
			public uint GDIHandleCount
			{
				get
				{
					// Process wraps an OS handle, so it is disposed after each query.
					using( Process p = Process.GetCurrentProcess() )
					{
						// Flag 0 asks GetGuiResources for the GDI object count.
						return GetGuiResources(p.Handle, 0);
					}
				}
			}

			/// <summary>
			/// Returns the User Handle count for the running process
			/// </summary>
			public uint UserHandleCount
			{
				get
				{
					using( Process p = Process.GetCurrentProcess() )
					{
						// Flag 1 asks GetGuiResources for the USER object count.
						return GetGuiResources(p.Handle, 1);
					}
				}
			}

			/// <summary>
			/// Dispose object
			/// </summary>
			public void Dispose()
			{
				// The counts are compared when the tracker is disposed, so the using block marks
				// the span being checked.
				CheckCounts(showCountsOnDispose);

				GC.SuppressFinalize(this);
			}
		}
		#endregion

		/// <summary>
		/// Memory conversion function (getting value in string format)
		/// Converts memory usage, given in bytes to a relevant size (eg MB, GB,...)
		/// </summary>
		/// <param name="bytes">Memory amount in bytes</param>
		/// <returns>Converted usage in its given magnitude - string format</returns>
		public static string GetMemoryUsageString(long bytes)
		{
			string result;
			// Each unit is used from twice its size, so values show at least 2.0 of a unit: 3000
			// bytes gives "2.9 kb" and 2048 gives "2.0 kb". Negative input also lands here.
			if (bytes < 2048)
			{
				// B
				result = string.Format(CultureInfo.CurrentCulture, "{0} b", bytes);
			}
			else if (bytes < 2097152)
			{
				// KB
				result = string.Format(CultureInfo.CurrentCulture, "{0} kb", ConvertMemoryUnits(bytes, 1024));
			}
			else if (bytes < 2147483648)
			{
				// MB
				result = string.Format(CultureInfo.CurrentCulture, "{0} mb", ConvertMemoryUnits(bytes, 1048576));
			}
			else
			{
				// GB
				result = string.Format(CultureInfo.CurrentCulture, "{0} gb", ConvertMemoryUnits(bytes, 1073741824));
			}

			return result;
		}

		/// <summary>
		/// Convert bytes to specific units
		/// </summary>
		/// <param name="bytes">Bytes to be converted</param>
		/// <param name="units">specific units</param>
		/// <returns>converted memory in given magnitude</returns>
		private static string ConvertMemoryUnits(long bytes, double units)
		{
			// The format always keeps one decimal and groups thousands, for example 1536.0 prints
			// as "1,536.0". ToString without a culture uses the current culture, like the callers.
			return (bytes / units).ToString("#,##0.0");
		}

		/// <summary>
		/// Determines if a key is pressed
		/// </summary>
		/// <param name="key">Key to check on</param>
		/// <returns>True if the key is pressed</returns>
		public static bool IsKeyPressed(Keys key)
		{
			// GetKeyState returns a short whose bytes are split in little-endian order, so data[0]
			// is the low byte and data[1] the high byte; the caller gets data[1].
			short keyState =  GetKeyState((int)key);
			byte[] data = BitConverter.GetBytes(keyState);
			bool isPressed = (data[0] > 0);
			bool isToggled = (data[1] > 0);
			return isToggled;
		}

		#endregion public methods

		#region operating system information
		/// <summary>
		/// DO NOT USE - Provided for GetSystemMetrics PInvoke but is unsafe, as it allows
		/// accepting garbage
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		[DllImport("user32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		protected static extern bool GetSystemMetrics(int nIndex);

		/// <summary>
		/// Determines if a given Operating System metric is available
		/// </summary>
		/// <param name="index">GetSystemMetrics Index</param>
		/// <returns>bool indicating whether or not the systemmetric exists on the current operating system</returns>
		public static bool GetSystemMetrics(SystemMetricsEnum index)
		{
			// Passes the enum value as the raw metric index.
			return GetSystemMetrics((int)index);
		}

		/// <summary>
		/// System Metrics index values
		/// </summary>
		public enum SystemMetricsEnum:int
		{
			/// <summary>
			/// Indicates whether the Tablet PC is being used. 
			/// </summary>
			SM_TABLETPC = 86, // SM_TABLETPC
			/// <summary>
			/// Index 87 is declared here next to SM_TABLETPC for GetSystemMetrics.
			/// </summary>
			SM_MEDICACENTER = 87, // SM_MEDICACENTER
		}
		#endregion operating system information

		#region external methods
		/// <summary>
		/// Response value of all keyboard key's is represented in 2 ways simultaniously.
		/// </summary>
		/// <param name="vKey">GetKeyState identification code for a button on keyboard.</param>
		/// <returns>2 bytes (original output of these 2 bytes is zero)</returns>
		[DllImport("User32", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern short GetKeyState(int vKey);
		#endregion external methods
	}
}
