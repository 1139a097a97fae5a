using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Neo.Core;
using Neo.Core.Util;
using cyviRix.Framework.Util;

namespace cyviRix.Prm.Client.UtilityLibrary
{
	/// <summary>
	///  This class contains general utilty functions dealing with commonly used programming tasks.
	/// </summary>
	/// 
	public class Uty
	{
		#region Signature constants
		public const int CaptureSignatureInkWidth = 464;
		public const int CaptureSignatureInkHeight = 120;
		#endregion

		#region Filename constants

		public const string SliderFilenamePrefix = "SliderConfig";
		public const string ToolbarFileNamePrefix = "ToolbarConfig";

		#endregion File name constants

		#region Win32 API

		public const int SM_CXVSCROLL = 2;
		public const int SM_CYHSCROLL = 3;

		#endregion

		#region Thumbnail constants

		public const int thumbnailPixels = 96;

		#endregion

		#region Column name constants

		public const string LastNameColumn = "LastName";
		public const string FirstNameColumn = "FirstName";
		public const string MedicalRecordNumberColumn = "MedicalRecordNumber";
		public const string BirthDateColumn = "Birthdate";
		public const string ExternalIdColumn = "ExternalID";
		public const string SocialSecurityNumberColumn = "SocialSecurityNumber";
		public const string PhoneNumberColumn = "PhoneNumber";

		#endregion

		#region Win32 API messages

		private const int WS_VSCROLL = 0x00200000;
		private const int GWL_STYLE = -16;
		public const int WM_CHAR = 0x0102;
		public const int WM_KEYDOWN = 0x0100;
		public const int WM_SETFOCUS = 0x0007;
		public const int WM_KEYUP = 0x0101;
		public const int WM_KILLFOCUS = 0x0008;
		public const int WM_SCROLL = 0x0115;
		public const int WM_MOUSEWHEEL = 0x020A;
		public const int WM_PASTE = 0x0302;
		public const int WM_NCPAINT = 0x0085;
		public const int WM_PAINT = 0x000F;
		public const int WM_USER = 1024;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_RBUTTONDOWN = 0x0204;
		public const int WM_MBUTTONDOWN = 0x0207;
		public const int WM_LBUTTONUP = 0x0202;
		public const int WM_RBUTTONUP = 0x0205;
		public const int WM_MBUTTONUP = 0x0208;
		public const int WM_LBUTTONDBLCLK = 0x0203;
		public const int WM_RBUTTONDBLCLK = 0x0206;
		public const int WM_MBUTTONDBLCLK = 0x0209;
		public const int WH_MOUSE_LL = 14;

		public const int WM_FocusAssignedTo = 1500 + 24;
		public const int WM_RefreshButtonClick = 1500 + 25;
		[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern int GetSystemMetrics(int indexSystemMetrics);

		[DllImport("user32", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("User32.Dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);


		[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);


		[DllImport("user32", SetLastError = true, CharSet = CharSet.Auto)]
		public static extern IntPtr GetWindowDC(IntPtr hwnd);

		[DllImport("User32.dll", CharSet = CharSet.Auto, ExactSpelling = false)]
		public static extern int ReleaseDC(
			IntPtr hWnd,   // handle to window
			IntPtr hDC     // handle to device context
			);

		#endregion

		#region Previous Events

		#region PreviousKeys enum

		[Flags]
		public enum KeyState : short
		{
			LeftButton = 0x0001,
			RightButton = 0x0002,
			ShiftKey = 0x0004,
			CtrlKey = 0x0008,

			MiddleButton = 0x0010,
			AltKey = 0x0020
		}

		#endregion Previous events

		#endregion Previous Events

		#region Math

		public static int Max(int X, int Y)
		{
			if (X > Y)
				return X;
			return Y;
		}
		public static double Max(double X, double Y)
		{
			if (X > Y)
				return X;
			return Y;
		}
		public static float Max(float X, float Y)
		{
			if (X > Y)
				return X;
			return Y;
		}
		public static int Min(int X, int Y)
		{
			if (X < Y)
				return X;
			return Y;
		}

		#endregion

		#region Date Functions

		/// <summary>
		/// Determines if the date is considered valid for the application.  The date must be after 1/1/1753 and before 
		/// 12/31/9998.
		/// </summary>
		/// <param name="DateAsString">The date to verify.</param>
		/// <returns></returns>
		public static bool IsValidDate(string DateAsString)
		{
			return IsValidDate(DateAsString, false);
		}

		/// <summary>
		/// Determines if the date is considered valid for the application and optionally display an error
		/// message when it is invalid.  The date must be after 1/1/1753 and before 12/31/9998.
		/// </summary>
		/// <param name="DateAsString">The date to verify.</param>
		/// <param name="ShowError">True if an error message should be displayed; otherwise, false.</param>
		/// <returns></returns>
		public static bool IsValidDate(string DateAsString, bool ShowError)
		{
			bool Ret = true;
			if (!IsStringEmpty(DateAsString))
			{
				DateTime TempDate;
				if (!DateTime.TryParse(DateAsString, out TempDate))
				{
					Ret = false;
				}
				else
				{
					if (TempDate < (DateTime)DateTime.Parse("1/1/1753"))
						Ret = false;

					if (TempDate > (DateTime)DateTime.Parse("12/31/9998"))
						Ret = false;
				}

				if (!Ret && ShowError)
					MessageBox.Show("The entered is not a valid date.", "Invalid date", MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);

				return Ret;
			}

			return false;
		}

		#endregion

		#region String/Number Functions

		/// <summary>
		/// Determines if a string is empty, containing either an empty string or a DBNull value.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static bool IsStringEmpty(string s)
		{
			return s == null || StringLib.IsTrimmedStringEmpty(s.Trim());
		}

		/// <summary>
		/// Determines if the passed in integer is even or odd
		/// </summary>
		/// <param name="i">The integer to determine</param>
		/// <returns>true if even; false if odd</returns>
		public static bool IsEven(int i)
		{
			return (bool)(SqlInt32.Mod(i, 2) == 0);
		}

		/// <summary>
		/// Determines if the passed in float is even or odd
		/// </summary>
		/// <param name="f">The float to determine</param>
		/// <returns>true if even; false if odd</returns>
		public static bool IsEven(float f)
		{
			return (bool)(SqlInt32.Mod(Convert.ToInt32(f), 2) == 0);
		}

		/// <summary>
		/// Determines if the passed in string is able to be converted to a decimal.
		/// </summary>
		/// <param name="num"></param>
		/// <returns></returns>
		public static bool IsDecimal(string num)
		{
			try
			{
				decimal val = Convert.ToDecimal(num);
				return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Determines if the passed in string is aa number.
		/// </summary>
		/// <param element="num"></param>
		/// <returns></returns>
		public static bool IsNumber(string num)
		{
			if (IsStringEmpty(num))
				return false;

			int decimalCount = 0;
			for (int ctr = 0; ctr < num.Length; ctr++)
			{
				if (num.Substring(ctr, 1) == ".")
				{
					decimalCount++;
					if (decimalCount > 1)
						return false;
				}
				else if (num.Substring(ctr, 1) == "-")
				{
					if (ctr != 0)
						return false;
				}
				else if (!Char.IsNumber(num, ctr))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Uses a regex to capitalize the first letter of each word in Lastname (since .NET 2.0 doesn't support the function
		/// ToTitleCase(), this emulates it).
		/// </summary>
		/// <param name="Lastname">The string to capitalize.</param>
		/// <returns>The properly capitalized LastName.</returns>
		public static string AutoCapsLastname(string Lastname)
		{
			string lastName = Regex.Replace(
				Lastname.ToLower(),
				@"(?<=\b(?:mc|mac|van|von)?)[a-zA-Z](?<!'s\b)",
				delegate(Match m)
				{
					return m.Value.ToUpper();
				});

			// For names longer than three characters that start with "La ", "Le " or "De ", the
			// first letter is lowered again: "le blanc" becomes "le Blanc".
			if (lastName.Length > 3)
			{
				if (lastName.Substring(0, 3) == "La " || lastName.Substring(0, 3) == "Le " || lastName.Substring(0, 3) == "De ")
					lastName = lastName.Substring(0, 1).ToLower() + lastName.Substring(1, lastName.Length - 1);
			}
			return lastName;
		}

		/// <summary>
		/// Auto capitalize the text.  Take the first character of each consecutive sequence of alphabetic characters (including accented
		/// letters) that immediately follows a non-alphabetic character, if it is not already uppercase, and the rest of the sequence
		/// is already lowercase, and make it uppercase.
		/// </summary>
		/// <param name="text">The text to capitialize.</param>
		/// <returns>The capitalized text.</returns>
		public static string AutoCaps(string text)
		{
			bool capitalize = true;
			bool first = true;
			int capitalizationPoint = 0;

			if (String.IsNullOrEmpty(text))
				return text;

			StringBuilder sb = new StringBuilder(text);
			for (int i = 0; i < sb.Length; i++)
			{
				char c = sb[i];
				if (Char.IsWhiteSpace(c) || c == '-' || c == '.' || c == '/') // "hit a word break"
				{
					if (capitalizationPoint != -1)
					{
						if (capitalize)
							sb[capitalizationPoint] = Char.ToUpper(sb[capitalizationPoint]);
						// Two-letter words from this list are fully upper-cased ("ne" becomes
						// "NE"). This check runs only at a break, so such a word at the very end
						// of the text keeps only its first letter upper-cased.
						if (i == capitalizationPoint + 2)
						{
							string abbreviation = sb.ToString(capitalizationPoint, 2);
							if (abbreviation == "Md" || abbreviation == "Ne" || abbreviation == "Nw" || abbreviation == "Se" || abbreviation == "Sw")
								sb[capitalizationPoint + 1] = Char.ToUpper(sb[capitalizationPoint + 1]);
						}
					}
					first = true;
					capitalizationPoint = -1;
				}
				else
				{
					if (first && Char.IsLetter(c))
					{
						capitalizationPoint = i;
						capitalize = true;
					}

					first = false;
					if (Char.IsDigit(c) || Char.IsSymbol(c))
						capitalize = false;
					else if (Char.IsUpper(c))
						sb[i] = Char.ToLower(sb[i]);
				}
			}

			// The last word has no trailing break, so its capital is applied here.
			if ((capitalizationPoint != -1) && capitalize)
				sb[capitalizationPoint] = Char.ToUpper(sb[capitalizationPoint]);
			return sb.ToString();
		}

		/// <summary>
		/// Formats the given string (xxxxxxxx or xxxxxx) for insertion of the separator characters into a date (/).
		/// </summary>
		/// <param name="dateAsString">The string to format.</param>
		/// <returns>The formatted string.</returns>
		public static string FormatAsDate(string dateAsString)
		{
			if (IsStringEmpty(dateAsString))
				return dateAsString;

			// this handles the case where someone copies an existing date with a buch of ctr chars
			if (dateAsString.Contains(".") || dateAsString.Contains("-") || dateAsString.Contains("/"))
			{
				DateTime result;
				// Only input that parses as a date is normalized to MMddyyyy. Unparseable text
				// keeps its dividers and passes through unchanged.
				if (DateTime.TryParse(dateAsString, out result))
				{// this is how we reformat a date from paperwork visit if the original date contains dividers
					dateAsString = result.ToString("MMddyyyy");
				}
			}


			StringBuilder sb = new StringBuilder(dateAsString);
			if (sb.Length == 6)
			{
				int year = int.Parse(sb.ToString().Substring(4, 2));
				// The pivot is the current two-digit year plus five. Two-digit years above it get
				// "19", and years at or below it get "20".
				int currentYear = int.Parse(DateTime.Now.Year.ToString().Substring(2, 2)) + 5;
				if (year > currentYear)
					sb.Insert(4, "19");
				else
					sb.Insert(4, "20");
			}
			// The slash at 4 is inserted before the one at 2 so the first insertion does not shift
			// the second position.
			if (sb.Length == 8 && sb.ToString().IndexOf('/') <= 0)
			{
				sb.Insert(4, '/');
				sb.Insert(2, '/');
			}

			return sb.ToString();
		}

		/// <summary>
		/// Format as SSN.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string FormatAsSSN(string text)
		{
			// Because text.Length is read here, a null argument throws.
			if ((text.Length < 3) || (text.Length > 11))
			{
				return text;
			}

			StringBuilder ssn = new StringBuilder(text);
			// verify all the characters in text are numbers or '-'
			for (int count = 0; count < text.Length; count++)
			{
				if (!Char.IsDigit(ssn[count]) & (ssn[count] != '-'))
				{
					return text;
				}
			}

			// Remove '-' characters from the stringbuilder so we can put them in again correctly.
			for (int count = text.Length - 1; count >= 0; count--)
			{
				if (ssn[count] == '-')
				{
					ssn.Remove(count, 1);
				}
			}

			// too many numbers
			if (ssn.Length > 9)
				return text;

			// The later dash is inserted first so the position of the earlier one stays valid.
			if (ssn.Length > 5)
			{
				ssn.Insert(5, '-');
			}

			if (ssn.Length > 3)
			{
				ssn.Insert(3, '-');
			}

			return ssn.ToString();
		}

		/// <summary>
		/// Format as phone.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string FormatAsPhone(string text)
		{
			if (IsStringEmpty(text))
				return text;

			// remove all non-numbers from the phone number
			string newText = "";
			for (int i = 0; i < text.Length; i++)
			{
				if (Char.IsNumber(text[i]))
				{
					newText += text[i].ToString();
				}
			}

			StringBuilder phone = new StringBuilder(newText);

			if (phone.Length == 7)
			{
				phone.Insert(3, '-');
			}
			else if (phone.Length >= 10)
			{
				// The extension marker goes in first at 10 because the later insertions at 6, 3
				// and 0 would move that position.
				if (phone.Length > 10)
					phone.Insert(10, " x");

				phone.Insert(6, '-');
				phone.Insert(3, ')');
				phone.Insert(0, '(');
			}

			return phone.ToString();
		}

		/// <summary>
		/// Format the input string with a mask.
		/// </summary>
		/// <param name="mask"></param>
		/// <param name="val"></param>
		/// <param name="newVal"></param>
		/// <returns></returns>
		public static bool FormatMask(string mask, string val, out string newVal)
		{
			newVal = "";

			// Empty or blank input counts as a successful match with an empty result.
			if (IsStringEmpty(val))
				return true;

			int count, count2;
			for (count = 0, count2 = 0; count2 < val.Length && count < mask.Length; count++)
			{
				char c = mask[count];
				char val1 = val[count2];

				if (c == 'a' || c == 'A')
				{
					if (val1 < 'a' || val1 > 'z')
						if (val1 < 'A' || val1 > 'Z')
							return false;

					if (c == 'A')
						newVal += char.ToUpper(val1);
					else
						newVal += val1;

					count2++;
				}
				if (c == '9')
				{
					if (val1 < '0' || val1 > '9')
						return false;
					newVal += val1;
					count2++;
				}
				if (c == '-')
				{
					if (val1 == '-')
						count2++;

					newVal += c;

				}
				if (c == ' ')
				{
					if (val1 == ' ')
						count2++;

					newVal += c;
				}
				if (c == '?')
				{
					newVal += val1;
					count2++;
				}
			}

			// True only when both the mask and the input are fully consumed. Extra input or a mask
			// left unfinished returns false, but newVal still holds the partial result.
			return count == mask.Length && count2 == val.Length;
		}

		#region Zip

		/// <summary>
		/// Determines if the given string is a valid ZIP code.
		/// </summary>
		/// <param name="zip">The string to verify.</param>
		/// <returns>True if the string is a valid zip code; otherwise, false.</returns>
		public static bool IsValidZip(string zip)
		{
			zip = zip.Trim();
			if (String.IsNullOrEmpty(zip))
				return true;

			string pattern = @"^(\d{5}-\d{4}|\d{5}|\d{9})$";
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(pattern);
			if (re.IsMatch(zip))
				return true;

			if (Uty.IsCanadianZip(zip))
				return true;

			if (Uty.IsBritishVI(zip))
				return true;

			if (Uty.IsMexicanZip(zip))
				return true;

			return false;
		}

		/// <summary>
		/// Is British the Virgin Islands zip.
		/// </summary>
		/// <param name="zip"></param>
		/// <returns></returns>
		public static bool IsBritishVI(string zip)
		{
			zip = zip.ToUpper();
			string pattern = @"^(?<CountryPrefix>VG)?(?<ZipCode>[0-9]{4})$";
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(pattern);
			return re.IsMatch(zip);
		}

		/// <summary>
		// Determines if the given string is a valid Canadian ZIP code.
		/// </summary>
		/// <param name="zip">The string to check.</param>
		/// <returns>True if a valid Candian ZIP code; otherwise, false.</returns>
		public static bool IsCanadianZip(string zip)
		{
			zip = zip.ToUpper();
			// The letter classes leave out D, F, I, O and Q everywhere, and W and Z in the first
			// position. The space in the middle is optional.
			string pattern = @"^[ABCEGHJ-NPRSTVXY]{1}[0-9]{1}[ABCEGHJ-NPRSTV-Z]{1}[ ]?[0-9]{1}[ABCEGHJ-NPRSTV-Z]{1}[0-9]{1}$";
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(pattern);
			return re.IsMatch(zip);
		}

		/// <summary>
		/// Is mexican zip.
		/// </summary>
		/// <param name="zip"></param>
		/// <returns></returns>
		public static bool IsMexicanZip(string zip)
		{
			zip = zip.ToUpper();
			string pattern = @"^([C][P]{1}\s\d{5}|[C][.][P][.]{1}\s\d{5})$";
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(pattern);
			return re.IsMatch(zip);
		}

		#endregion

		/// <summary>
		/// Splits up the full name into several parts, LastName, FirstName, MiddleName, Suffix
		/// </summary>
		/// <param name="name"></param>
		/// <param name="lastName"></param>
		/// <param name="firstName"></param>
		/// <param name="middleName"></param>
		/// <param name="suffix"></param>
		public static void SplitName(string name, out string lastName, out string firstName, out string middleName, out string suffix)
		{
			lastName = null;
			firstName = null;
			middleName = null;
			suffix = null;

			if (Uty.IsStringEmpty(name))
				return;

			int pos = name.IndexOf(',');
			string lastPart;
			string firstPart;
			if (pos > -1)
			{
				lastPart = name.Substring(0, pos).Trim();
				firstPart = name.Substring(pos + 1, name.Length - pos - 1).Trim();
			}
			else
			{
				pos = name.IndexOf(' ');
				if (pos == -1)
				{
					lastName = name;
					return;
				}
				firstName = name.Substring(0, pos);

				name = name.Substring(pos, name.Length - pos).Trim();
				pos = name.IndexOf(' ');
				if (pos == -1)
				{
					lastName = name;
					return;
				}
				middleName = name.Substring(0, pos);

				name = name.Substring(pos, name.Length - pos).Trim();
				pos = name.IndexOf(' ');
				if (pos == -1)
				{
					lastName = name;
					return;
				}
				lastName = name.Substring(0, pos);
				suffix = name.Substring(pos, name.Length - pos).Trim();

				return;
			}

			pos = lastPart.IndexOf(' ');
			if (pos > -1)
			{
				lastName = lastPart.Substring(0, pos).Trim();
				suffix = lastPart.Substring(pos + 1, lastPart.Length - pos - 1).Trim();
			}
			else
				lastName = lastPart.Trim();

			pos = firstPart.IndexOf(' ');
			if (pos > -1)
			{
				firstName = firstPart.Substring(0, pos).Trim();
				middleName = firstPart.Substring(pos + 1, firstPart.Length - pos - 1).Trim();
			}
			else
				firstName = firstPart.Trim();
		}

		/// <summary>
		/// Combines the parts of a person's name lastName, firstName, middleName, suffix
		/// </summary>
		/// <param name="lastName">The last name</param>
		/// <param name="firstName">The first name</param>
		/// <param name="middleName">The middle name</param>
		/// <param name="suffix">The suffix</param>
		/// <returns>The combined name</returns>
		public static string CombineName(string lastName, string firstName, string middleName, string suffix)
		{
			string name = string.Empty;

			if (!string.IsNullOrEmpty(suffix))
				name = lastName + " " + suffix;
			else
				name = lastName;

			if (!string.IsNullOrEmpty(firstName))
			{
				if (name.Length > 0)
					name = name + ", ";
				name += firstName;
				if (!string.IsNullOrEmpty(middleName))
				{
					if (name.Length > 0)
						name += " ";
					name = name + middleName;
				}
			}
			return name;
		}

		/// <summary>
		/// Combine city state and zip code into one address line
		/// </summary>
		/// <param name="city">The city name</param>
		/// <param name="state">The state name</param>
		/// <param name="zip">The zip code</param>
		/// <returns>The combined address line</returns>
		public static string CombineCityStateZip(string city, string state, string zip)
		{
			if (!string.IsNullOrEmpty(city) && !string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(zip))
				return string.Format("{0} {1}  {2}", city, state, zip);
			else if (!string.IsNullOrEmpty(city) && !string.IsNullOrEmpty(state))
				return string.Format("{0} {1}", city, state);
			else if (!string.IsNullOrEmpty(city) && !string.IsNullOrEmpty(zip))
				return string.Format("{0} {1}", city, zip);
			else if (!string.IsNullOrEmpty(state) && !string.IsNullOrEmpty(zip))
				return string.Format("{0} {1}", state, zip);
			else
				return string.Empty;
		}

		/// <summary>
		/// Determines if a given string begins with a certain set of characters.
		/// </summary>
		/// <param name="src">The source string.</param>
		/// <param name="beginsWith">The possible beginings of the string.</param>
		/// <returns>Returns true if the source string begins with one of the possibilities,
		///		otherwise false.</returns>
		public static bool StringBeginsWith(string src, params string[] beginsWith)
		{
			foreach (string begin in beginsWith)
			{
				if (begin == null)
					return true;
				if (String.Compare(src, 0, begin, 0, begin.Length, true) == 0)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if a given string contains a certain set of characters.
		/// </summary>
		/// <param name="src">The source string.</param>
		/// <param name="contains">The possible string contents.</param>
		/// <returns>ReturnsS true if the source string contains one of the possibilities,
		///		otherwise false.</returns>
		public static bool StringContains(string src, params string[] contains)
		{
			foreach (string cont in contains)
			{
				if (cont == null)
					return true;
				if (cont.Length <= src.Length)
				{
					for (int i = 0; i <= src.Length - cont.Length; ++i)
					{
						if (String.Compare(src, i, cont, 0, cont.Length, true) == 0)
							return true;
					}

				}
			}
			return false;
		}

		#endregion

		#region Image Functions

		/// <summary>
		/// Thumbnail callback.
		/// </summary>
		/// <returns></returns>
		public static bool ThumbnailCallback()
		{
			return false;
		}

		/// <summary>
		/// Gets image.
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		public static Image GetImage(byte[] buffer)
		{
			// GDI+ reads the stream for as long as the bitmap lives (frames, saving), so it is not disposed here.
			return new Bitmap(new MemoryStream(buffer));
		}

		/// <summary>
		/// Creates a thumbnail of the given image.
		/// </summary>
		/// <param name="buffer">The image to use.</param>
		/// <returns>The created thumbnail.</returns>
		public static Image CreateThumbnail(byte[] buffer)
		{
			using (Image image = GetImage(buffer))
			{
				float zoomFactor = 1f;
				return CreateThumbnail(image, out zoomFactor);
			}
		}

		/// <summary>
		/// Creates a thumbnail of the given image.
		/// </summary>
		/// <param name="element">The image to use.</param>
		/// <returns>The created thumbnail.</returns>
		public static Image CreateThumbnail(Image image)
		{
			float zoomFactor = 1f;
			return CreateThumbnail(image, out zoomFactor);
		}

		/// <summary>
		/// Image to jpg bytes.
		/// </summary>
		/// <param name="image"></param>
		/// <param name="disposeImage"></param>
		/// <returns></returns>
		public static byte[] ImageToJpgBytes(Image image, bool disposeImage)
		{
			if (image == null)
				return null;

			using (MemoryStream outStream = new MemoryStream())
			{
				// With disposeImage set, the image is disposed after it has been written to the
				// stream.
				image.Save(outStream, System.Drawing.Imaging.ImageFormat.Jpeg);
				if (disposeImage)
					image.Dispose();
				outStream.Position = 0;
				return outStream.ToArray();
			}
		}

		/// <summary>
		/// Creates a thumbnail of the given image.
		/// </summary>
		/// <param name="element">The image to use.</param>
		/// <param name="zoomFactor">The factor to use when downsizing.</param>
		/// <returns>The created thumbnail.</returns>
		public static Image CreateThumbnail(Image image, out float zoomFactor)
		{
			int width = thumbnailPixels;
			int height = thumbnailPixels;
			zoomFactor = 1;
			if (image == null)
				return null;

			// GetThumbnailImage requires an abort callback. This one always returns false, so it
			// never aborts.
			Image.GetThumbnailImageAbort callback =
				new Image.GetThumbnailImageAbort(ThumbnailCallback);

			if (image.Width >= image.Height)
			{
				width = thumbnailPixels;
				float factor = (float)image.Height / (float)image.Width;
				zoomFactor = (float)thumbnailPixels / (float)image.Width;
				height = (int)(width * factor);
			}
			if (image.Height > image.Width)
			{
				height = thumbnailPixels;
				float factor = (float)image.Width / (float)image.Height;
				zoomFactor = (float)thumbnailPixels / (float)image.Height;
				width = (int)(height * factor);
			}
			return image.GetThumbnailImage(width, height, callback, new IntPtr());
		}

		/// <summary>
		/// Resize element.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="maxWidth"></param>
		/// <param name="maxHeight"></param>
		/// <returns></returns>
		public static Image ScaleImage(Image image, int maxWidth, int maxHeight)
		{
			if (image.Width <= maxWidth && image.Height <= maxHeight)
				return new Bitmap(image);

			var ratioX = (double)maxWidth / image.Width;
			var ratioY = (double)maxHeight / image.Height;
			var ratio = Math.Min(ratioX, ratioY);

			var newWidth = (int)(image.Width * ratio);
			var newHeight = (int)(image.Height * ratio);

			var newImage = new Bitmap(newWidth, newHeight);
			Graphics.FromImage(newImage).DrawImage(image, 0, 0, newWidth, newHeight);
			return newImage;
		}
		#endregion

		#region UI Functions

		/// <summary>
		/// Calulate spread row height.
		/// </summary>
		/// <param name="fontHeight"></param>
		/// <returns></returns>
		public static int CalulateSpreadRowHeight(int fontHeight)
		{
			// For example, a font height of 20 gives 25, and a height of 12 gives 15, which is
			// raised to the floor of 20.
			return Max(20, (int)(fontHeight * 1.25));
		}

		/// <summary>
		/// Converts an array of Guids to an array of objects.
		/// </summary>
		/// <param name="guids"></param>
		/// <returns></returns>
		public static object[] ConvertToObjectArray(Guid[] guids)
		{
			object[] objects = new object[guids.Length];
			for (int ctr = 0; ctr < guids.Length; ctr++)
				objects[ctr] = guids[ctr];
			return objects;
		}

		/// <summary>
		/// Converts an array of ints to an array of objects.
		/// </summary>
		/// <param name="guids"></param>
		/// <returns></returns>
		public static object[] ConvertToObjectArray(int[] ints)
		{
			object[] objects = new object[ints.Length];
			for (int ctr = 0; ctr < ints.Length; ctr++)
				objects[ctr] = ints[ctr];
			return objects;
		}

		/// <summary>
		/// Uids to string.
		/// </summary>
		/// <param name="uids"></param>
		/// <returns></returns>
		public static string UidsToString(Guid[] uids)
		{
			if (uids == null)
				return string.Empty;
			StringBuilder str = new StringBuilder();
			foreach (Guid uid in uids)
			{
				if (str.Length > 0)
					str.Append(", ");
				str.Append(uid.ToString());
			}
			return str.ToString();
		}

		/// <summary>
		/// Objects to string.
		/// </summary>
		/// <param name="objects"></param>
		/// <returns></returns>
		public static string ObjectsToString(object[] objects)
		{
			if (objects == null)
				return "";

			StringBuilder ret = new StringBuilder();
			foreach (object o in objects)
			{
				if (ret.Length > 0)
					ret.Append(", ");

				ret.Append(o.ToString());
			}

			return ret.ToString();
		}

		/// <summary>
		/// Returns true when the date of x is less than y
		/// </summary>
		/// <param name="x">an IEntityObject</param>
		/// <param name="y">an IEntityObject to compare with x</param>
		/// <param name="column">the column name on which to compare the date</param>
		/// <param name="nullAtBeginning">If true, null will be considered less than any value</param>
		/// <returns></returns>
		public static int CompareDates(IEntityObject x, IEntityObject y, string column, bool nullAtBeginning)
		{
			if (x.IsDBNullValue(column) && y.IsDBNullValue(column))
				return 0;
			else if (x.IsDBNullValue(column) && !y.IsDBNullValue(column))
				if (!nullAtBeginning)
					return 1;
				else
					return -1;
			else if (!x.IsDBNullValue(column) && y.IsDBNullValue(column))
				if (!nullAtBeginning)
					return -1;
				else
					return 1;


			object xval = x.GetProperty(column);
			object yval = y.GetProperty(column);
			if (xval is NeoDate && yval is NeoDate)
				return NeoDate.Compare((NeoDate)xval, (NeoDate)yval);
			return DateTime.Compare((DateTime)x.GetProperty(column),
				(DateTime)y.GetProperty(column));
		}

		#region Control Functions

		/// <summary>
		/// Get max height.
		/// </summary>
		/// <param name="controls"></param>
		/// <returns></returns>
		public static int GetMaxHeight(Control.ControlCollection controls)
		{
			int maxHeight = 0;
			foreach (Control control in controls)
			{
				if (control.Top + control.Height > maxHeight)
					maxHeight = control.Top + control.Height;
			}
			return maxHeight;
		}

		/// <summary>
		/// Gets the parent control.
		/// </summary>
		/// <param name="c">The control to get the parent of</param>
		/// <param name="parentType">The type of the parent to look for.</param>
		/// <returns>The control, or <code>null</code> if none was found.</returns>
		public static Control GetParentControl(Control c, Type parentType)
		{
			// Matches the exact runtime type only. Subclasses are skipped;
			// GetParentControlInstance or GetSubclassOfParent accept them. The control itself is
			// never tested.
			while (c.Parent != null)
			{
				if (c.Parent.GetType().Equals(parentType))
					return c.Parent;
				c = c.Parent;
			}

			return null;
		}

		/// <summary>
		/// Gets the parent control.
		/// </summary>
		/// <typeparam name="ParentType">The type of the parent to look for.</typeparam>
		/// <param name="c">The control to get the parent of</param>
		/// <returns>The control, or <code>null</code> if none was found.</returns>
		public static ParentType GetParentControl<ParentType>(Control c) where ParentType : Control
		{
			while (c.Parent != null)
			{
				if (c.Parent.GetType().Equals(typeof(ParentType)))
					return c.Parent as ParentType;
				c = c.Parent;
			}

			return null;
		}

		/// <summary>
		/// Gets the parent control.
		/// </summary>
		/// <typeparam name="ParentType">The type of the parent to look for.</typeparam>
		/// <param name="c">The control to get the parent of</param>
		/// <returns>The control, or <code>null</code> if none was found.</returns>
		public static ParentType GetParentControlInstance<ParentType>(Control c) where ParentType : Control
		{
			while (c.Parent != null)
			{
				if (typeof(ParentType).IsInstanceOfType(c.Parent))
					return c.Parent as ParentType;
				c = c.Parent;
			}

			return null;
		}

		/// <summary>
		/// Gets a child control of a certain type
		/// </summary>
		/// <typeparam name="ControlType">The type of the control</typeparam>
		/// <param name="parent">The parent control</param>
		/// <param name="recurse">Recurse to children</param>
		/// <returns>The child controls type, or <code>null</code> if none was found.</returns>
		public static ControlType GetChildControlInstance<ControlType>(Control parent, bool recurse = true)
		{
			foreach (Control control in parent.Controls)
			{
				if (typeof(ControlType).IsInstanceOfType(control))
					return (ControlType)(object)control;
				if (recurse)
					if (control.HasChildren)
					{
						var child = GetChildControlInstance<ControlType>(control, true);
						if (child != null)
							return child;
					}
			}

			return default(ControlType);
		}

		/// <summary>
		/// Gets the parent control.
		/// </summary>
		/// <typeparam name="InterfaceType">The interface type of the parent to look for.</typeparam>
		/// <param name="c">The control to get the parent of</param>
		/// <returns>The control, or <code>null</code> if none was found.</returns>
		public static InterfaceType GetParentControlInterface<InterfaceType>(Control c)
		{
			while (c.Parent != null)
			{
				if (typeof(InterfaceType).IsInstanceOfType(c.Parent))
					return (InterfaceType)(object)c.Parent;
				c = c.Parent;
			}

			return default(InterfaceType);
		}

		/// <summary>
		/// Gets the parent control.
		/// </summary>
		/// <param name="c">The control to get the parent of</param>
		/// <param name="parentType">The type of the parent to look for.</param>
		/// <returns>The control, or <code>null</code> if none was found.</returns>
		public static Control GetSubclassOfParent(Control c, Type parentType)
		{
			while (c.Parent != null)
			{
				// IsSubclassOf is strict, so a parent of exactly parentType does not match.
				if (c.Parent.GetType().IsSubclassOf(parentType))
					return c.Parent;
				c = c.Parent;
			}

			return null;
		}

		/// <summary>
		/// Gets the parent control.
		/// </summary>
		/// <typeparam name="ParentType">The type of the parent to look for.</typeparam>
		/// <param name="c">The control to get the parent of</param>
		/// <returns>The control, or <code>null</code> if none was found.</returns>
		public static ParentType GetSubclassOfParent<ParentType>(Control c) where ParentType : Control
		{
			while (c.Parent != null)
			{
				if (c.Parent.GetType().IsSubclassOf(typeof(ParentType)))
					return c.Parent as ParentType;
				c = c.Parent;
			}

			return null;
		}

		/// <summary>
		/// Gets the child control of the specified type.
		/// </summary>
		/// <typeparam name="ChildType">The type of child control to look for.</typeparam>
		/// <param name="c">The parent</param>
		/// <returns>The child control.</returns>
		public static ChildType GetChildControl<ChildType>(Control c) where ChildType : Control
		{
			foreach (Control control in c.Controls)
				if (typeof(ChildType).IsInstanceOfType(control))
					return control as ChildType;

			foreach (Control control in c.Controls)
			{
				if (control.HasChildren)
				{
					ChildType subControl = GetChildControl<ChildType>(control);
					if (subControl != null)
						return subControl;
				}
			}

			return null;
		}

		/// <summary>
		/// Verifies the window is visible.
		/// </summary>
		/// <param name="form">The form to verify</param>
		/// <param name="fitInside">Whether or not to fit it inside the screen.</param>
		/// <returns>Whether or not the window has been adjusted off the screen.</returns>
		public static bool VerifyWindowIsVisible(Form form, bool fitInside)
		{
			Rectangle rect = new Rectangle(form.Location, form.Size);
			Screen screen = null;
			// The first screen in AllScreens order that overlaps the form is used, even when the
			// form spans several screens.
			foreach (Screen s in Screen.AllScreens)
			{
				if (s.WorkingArea.IntersectsWith(rect))
				{
					screen = s;
					break;
				}
			}

			Point offset = new Point(0, 0);
			if (screen != null && !fitInside)
				return true;

			if (screen == null)
			{
				offset.X = Screen.PrimaryScreen.WorkingArea.Left - rect.Left;
				offset.Y = Screen.PrimaryScreen.WorkingArea.Top - rect.Top;
			}

			Point br = form.Location + form.Size;
			if (screen != null)
				if (screen.WorkingArea.Bottom < br.Y)
					offset.Y = screen.WorkingArea.Bottom - br.Y;

			if (screen != null)
				if (screen.WorkingArea.Right < br.X)
					offset.X = screen.WorkingArea.Right - br.X;

			rect.Offset(offset);
			form.DesktopBounds = rect;
			return false;
		}

		/// <summary>
		/// Gets the screen the location is on
		/// </summary>
		/// <param name="location">the point to get the screen for</param>
		/// <returns>the screen this point resides in</returns>
		public static Screen GetScreen(Point location)
		{
			foreach (Screen s in Screen.AllScreens)
				if (s.WorkingArea.Contains(location))
					return s;

			return Screen.PrimaryScreen;
		}

		/// <summary>
		/// Use reflection to get the field value from an object.
		/// </summary>
		/// <param name="type">The instance type.</param>
		/// <param name="instance">The class instance.</param>
		/// <param name="name">The field name</param>
		/// <returns>The return value of the field</returns>
		/// <example>
		/// <code>GetEventSubscribers( typeof( Form ), this, "FormClosed" );</code>
		/// </example>
		public static Delegate[] GetEventSubscribers(Type type, object target, string eventName)
		{
			Delegate d = null;
			string eventField = "Event" + eventName;

			while (type != null)
			{
				FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.NonPublic);
				foreach (FieldInfo field in fields)
				{
					// direct delegate field
					if (field.Name == eventName)
					{
						// Static fields are read with a null instance.
						d = field.GetValue(null) as Delegate;
						if (d != null)
							break;
					}

					// separate event list
					if (field.Name == eventField)
					{
						PropertyInfo propInfo = type.GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
						if (propInfo != null)
						{
							EventHandlerList eventsList = propInfo.GetValue(target, null) as EventHandlerList;

							// The field value is the key object that identifies this event inside
							// the EventHandlerList.
							d = eventsList[field.GetValue(target)];
							if (d != null)
								break;
						}
					}
				}

				// The break above leaves only the field loop, so the walk still continues up the
				// base types.
				type = type.BaseType;
			}

			// it's possible this event may not have any subscribers at this point.
			if (d != null)
				return d.GetInvocationList();

			return null;
		}

		/// <summary>
		/// Fully unsubscribes any Windows static events from a control.
		/// </summary>
		/// <param name="c">The control.</param>
		public static void UnsubscribeStaticWindowsEvents(Control c)
		{
			UnsubscribeStaticWindowsEvent(c);
			if (!c.HasChildren)
				return;
			foreach (Control control in c.Controls)
				UnsubscribeStaticWindowsEvents(control);
		}

		/// <summary>
		/// Gets the path of a winform control.
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		public static string GetControlPath(Control c)
		{
			StringBuilder path = new StringBuilder();
			while (c != null)
			{
				if (path.Length > 0)
					path.Insert(0, "/");
				path.Insert(0, c.Name);
				c = c.Parent;
			}

			return path.ToString();
		}

		/// <summary>
		/// Removes static Windows events that exist after closing winform controls.
		/// </summary>
		/// <param name="c">The control</param>
		public static void UnsubscribeStaticWindowsEvent(Component c)
		{
			// This reads private SystemEvents fields by name through reflection. If any of the
			// three fields is missing, the method returns before touching anything, including the
			// RichTextBox step below.
			FieldInfo fi = typeof(Microsoft.Win32.SystemEvents).GetField(
				"_handlers", BindingFlags.Static | BindingFlags.NonPublic);
			if (fi == null)
			{
				return;
			}

			var handlers = fi.GetValue(null);

			fi = typeof(Microsoft.Win32.SystemEvents).GetField(
				"OnUserPreferenceChangedEvent", BindingFlags.Static | BindingFlags.NonPublic);

			if (fi == null)
			{
				return;
			}

			var key = fi.GetValue(null);

			fi = typeof(Microsoft.Win32.SystemEvents).GetField(
				"eventLockObject", BindingFlags.Static | BindingFlags.NonPublic);

			if (fi == null)
			{
				return;
			}

			var syncObject = fi.GetValue(null);

			// The lock object is the one SystemEvents uses for its own handler table, so this
			// enumeration and removal cannot interleave with another thread adding or removing a
			// handler.
			lock (syncObject)
			{
				// handlers is [delegate, isserializable][]
				IList entries = (IList)((IDictionary)handlers)[key];
				if (entries != null)
				{

					// The loop runs backwards because removing a handler through the public event
					// shrinks this same list, and a forward index would skip the entry after each
					// removal.
					for (int ctr = entries.Count - 1; ctr >= 0; --ctr)
					{
						// entries[n] is [delegate, isserializable]
						var sub = (Delegate)entries[ctr].GetType().GetField("_delegate",
							BindingFlags.Instance | BindingFlags.NonPublic).GetValue(entries[ctr]);
						// Only delegates whose target is exactly this component are removed, and
						// they are removed through the public event so SystemEvents does its own
						// bookkeeping.
						if (sub.Target == c)
						{
							SystemEvents.UserPreferenceChanged -= (UserPreferenceChangedEventHandler)sub;
						}
					}
				}
			}

			// If this is a RichTextBox, free the IOleCallback object
			RichTextBox rtb = c as RichTextBox;
			if (rtb != null)
			{
				fi = typeof(RichTextBox).GetField("oleCallback", BindingFlags.Instance | BindingFlags.NonPublic);
				object o = fi.GetValue(rtb);
				if (o != null)
				{
					IntPtr pUnk = Marshal.GetIUnknownForObject(o);
					// Release is called until the reference count reaches zero. That drops every
					// outstanding reference, including the one GetIUnknownForObject just added.
					while (Marshal.Release(pUnk) > 0)
					{
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Create an array from an uncertain allocation of elements.
		/// </summary>
		/// <param name="parms">The parameters to flatten into an object array</param>
		/// <returns>An array of element.</returns>
		/// <example>
		/// <code>
		///	object[] a = new object[] { 0, 1, 2 };
		///	object[] b = new object[] { 3, 4, 5, 6 };
		///	object[] c = FlattenArray( a, b, 7, 8, 9 );
		///	foreach( int i in c )
		///		Console.WriteLine( i );
		/// </code>
		/// </example>
		public static object[] FlattenArray(params object[] parms)
		{
			if (parms == null)
				return null;

			List<object> parmList = new List<object>();

			foreach (object o in parms)
			{
				if (o is IEnumerable)
				{
					foreach (object val in (IEnumerable)o)
					{
						parmList.Add(val);
					}
				}
				else
				{
					parmList.Add(o);
				}
			}

			return parmList.ToArray();
		}

		/// <summary>
		/// Tries to convert an object into another type. (This does extra conversions
		/// on top of ObjectHelper.)
		///
		/// </summary>
		/// <param name="val">The value.</param>
		/// <param name="type">The type.</param>
		/// <returns>The converted object.</returns>
		public static object ConvertType(object val, Type type)
		{
			if (val is string && type == typeof(Size))
			{
				int x, y;
				StringToPair((string)val, out x, out y);
				return new Size(x, y);
			}
			if (val is string && type == typeof(Point))
			{
				int x, y;
				StringToPair((string)val, out x, out y);
				return new Point(x, y);
			}
			if (val is string && type == typeof(Color))
			{
				return Color.FromName((string)val);
			}

			if (val is string && type == typeof(Font))
			{
				TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
				return (Font)converter.ConvertFromString((string)val);
			}
			if (val is string && type == typeof(Padding))
			{
				TypeConverter converter = TypeDescriptor.GetConverter(typeof(Padding));
				return (Padding)converter.ConvertFromString((string)val);
			}
			if (val is string && type.IsEnum)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				return converter.ConvertFromString((string)val);
			}

			return ObjectHelper.ConvertType(val, type);
		}

		/// <summary>
		/// Converts a string to two integers. Ie the string "300, 100" is converted to
		/// the integers 300 and 100.
		/// </summary>
		/// <param name="val">The comma separated list of numbers.</param>
		/// <param name="x">The first number.</param>
		/// <param name="y">The second number.</param>
		public static void StringToPair(string val, out int x, out int y)
		{
			// Requires exactly one comma. Convert.ToInt32 accepts the surrounding spaces in "300,
			// 100" but throws on non-numeric parts.
			string[] items = val.Split(new char[] { ',' });
			if (items.Length != 2)
				throw new ApplicationException("The value " + val + " should have two numeric values separate by a ,");
			x = Convert.ToInt32(items[0]);
			y = Convert.ToInt32(items[1]);
		}

		/// <summary>
		/// Converts the text contained in a control to a decimal, displaying an error message and returning false if
		/// the conversion was unsucessful.
		/// </summary>
		/// <param name="text">The text to convert.</param>
		/// <param name="value">The converted text, or 0 if conversion failed.</param>
		/// <returns>Returns true if conversion was successful, false if not.</returns>
		public static bool ConvertTextCurrency(Control text, out decimal value)
		{
			decimal tempVal;
			if (Decimal.TryParse(text.Text, out tempVal))
			{
				value = tempVal;
				return true;
			}

			// The control is passed as the owner, and the text is shown as the caption of the
			// message box.
			MessageBox.Show(text, "The value " + text.Text + " could not be converted to a number");
			text.Focus();
			value = 0;
			return false;
		}

		/// <summary>
		/// Removes all characters that cannot be used in a filename.
		/// \ / : * ? " &lt; &gt; |
		/// </summary>
		/// <param name="filename">The invalid filename.</param>
		/// <returns>The fully valid filename.</returns>
		public static string ValidFilename(string filename)
		{
			filename = filename.Replace("\\", "").Replace("/", "").Replace(":", "").Replace("*", "");
			filename = filename.Replace("?", "").Replace("\"", "").Replace("<", "").Replace(">", "").Replace("|", "");
			return filename;
		}

		/// <summary>
		/// Gets the name of a temporary file.
		/// </summary>
		/// <returns></returns>
		public static string GetTempFileName(string path = null, string ext = "tmp")
		{
			string tempFileName = "tempfile" + Guid.NewGuid().ToString() + "." + ext;
			if (string.IsNullOrEmpty(path))
				tempFileName = Path.GetTempPath() + tempFileName;
			else
			{
				// A trailing backslash is added if missing, so the file name is not joined onto
				// the last folder name.
				if (!path.Substring(path.Length - 1).Equals("\\"))
					path = path + "\\";
				tempFileName = path + tempFileName;
			}
			return tempFileName;

		}

		/// <summary>
		/// Determines whether the specified control has a vertical scrollbar.
		/// </summary>
		/// <param name="c">The c.</param>
		/// <returns>
		/// 	<c>true</c> if the specified control has vertical scrollbar; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasVerticalScrollbar(Control c)
		{
			// Checking for a handle first avoids reading Handle, which would force the window to
			// be created.
			if (!c.IsHandleCreated)
				return false;
			bool result = (GetWindowLong(c.Handle, GWL_STYLE) & WS_VSCROLL) != 0;
			return result;
		}

		/// <summary>
		/// Causes a control to scroll up or down.
		/// </summary>
		/// <param name="c">The control.</param>
		/// <param name="up">if set to <c>true</c> applies to up; <c>else</c> applies to down.</param>
		public static void ScrollControl(Control c, bool up)
		{
			if (HasVerticalScrollbar(c))
				SendMessage(c.Handle, Uty.WM_SCROLL, up ? 0 : 1, 0);
		}

		/// <summary>
		/// Is key down.
		/// </summary>
		/// <param name="eventKeyState"></param>
		/// <param name="keyState"></param>
		/// <returns></returns>
		public static bool IsKeyDown(int eventKeyState, KeyState keyState)
		{
			// Every bit in keyState must be set, so combined flags require all of their keys at
			// once.
			return (bool)((eventKeyState & (int)keyState) == (int)keyState);
		}
		#endregion
	}
}
