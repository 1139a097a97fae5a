// Example of cyviRix.Prm.Client.UtilityLibrary (client utility library): asks the licence server for a concurrent seat (refused: the stand-in
// licence server grants none), then fills a small patient form through the library's formatting, validation, parsing
// and control-tree helpers, checks a value against the database with DBUtility.AlreadyExists, and shows that the
// Windows-only calls fail under Mono. Prints what it shows; the form closes itself.
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using cyviRix.Framework.Context;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.Client.UtilityLibrary;
using Neo.Core;
using Prm.Client.UtilityLibrary;

namespace UtilityLibraryExample
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			DBContext database = DBContext.FromSettings();
			using (ProductConcurrentLicenseUseUtil seat = new ProductConcurrentLicenseUseUtil("PRM", new PRMServerContext("localhost", 0, database), Guid.NewGuid(), Guid.NewGuid()))
			{
				Console.WriteLine("Concurrent licence seat: " + seat.RegisterLicenseUse());
			}

			Form form = new Form { Name = "PatientForm", Text = "Utility library example", Width = 640, Height = 480 };
			Panel address = new Panel { Name = "Address", Dock = DockStyle.Top, Height = 30 };
			TextBox zip = new TextBox { Name = "Zip", Text = "12207-1234" };
			TextBox report = new TextBox { Name = "Report", Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both };
			address.Controls.Add(zip);
			form.Controls.Add(report);
			form.Controls.Add(address);

			string last, first, middle, suffix;
			Uty.SplitName("doe jr, jane ann", out last, out first, out middle, out suffix);
			string[] fields = CSVParser.Parse("Doe,\"Jane, Ann\",5551234567,123456789,01021980,\"Pays \"\"cash\"\"\"");
			PrmUriBuilder uri = new PrmUriBuilder("prm://client/patient?mrn=A%2017&tab=billing");
			XmlHelper xml = new XmlHelper();
			string[] lines =
			{
				"Name: " + Uty.CombineName(Uty.AutoCapsLastname(last), Uty.AutoCaps(first), Uty.AutoCaps(middle), Uty.AutoCaps(suffix)),
				"CSV fields: " + string.Join(" | ", fields),
				"Phone: " + Uty.FormatAsPhone(fields[2]) + "  SSN: " + Uty.FormatAsSSN(fields[3]) + "  Birth date: " + Uty.FormatAsDate(fields[4])
					+ " (valid: " + Uty.IsValidDate(Uty.FormatAsDate(fields[4])) + ")",
				"Zip " + zip.Text + " valid: " + Uty.IsValidZip(zip.Text) + "; 'ABC' valid: " + Uty.IsValidZip("ABC"),
				"Amount in words: " + NumberToLongText.ToLongText(1234567),
				"Appointment at minute 810: " + DateTimeHelper.ConvertToTime(810) + "; 9:45 AM is minute " + DateTimeHelper.ConvertToMinutes("9:45 AM"),
				"XML text: " + xml.ConvertCharsToSpecialXML(fields[5] + " <50%> & more"),
				"URI query: mrn=" + uri.QueryParameters["mrn"] + ", tab=" + uri.QueryParameters["tab"],
				"Control tree: " + Uty.GetControlPath(zip) + "; parent panel " + Uty.GetParentControl<Panel>(zip).Name
					+ "; first text box " + Uty.GetChildControl<TextBox>(form).Name,
				"Memory: " + Utility.GetMemoryUsageString(GC.GetTotalMemory(false)),
				"Pen input: recognizer " + Utility.HasInkRecognizer() + ", text input panel " + Utility.HasTextInputPanel(),
				"Database: " + ExistingAppServerType(database),
				"Screen capture: " + WindowsOnly(() => new ScreenCapture().CaptureScreenToFile(Path.GetTempFileName(), ImageFormat.Png)),
				"Tablet PC metric: " + WindowsOnly(() => Utility.GetSystemMetrics(Utility.SystemMetricsEnum.SM_TABLETPC)),
			};
			report.Lines = lines;
			Console.WriteLine(string.Join(Environment.NewLine, lines));

			form.Shown += (sender, e) => form.Close();
			Application.Run(form);
		}

		/// <summary>
		/// Adds a ListAppServer row of a new Type and asks DBUtility whether that Type already exists, once for any
		/// row and once leaving the row itself out; then removes the row.
		/// </summary>
		static string ExistingAppServerType(DBContext database)
		{
			try
			{
				using (ObjectContext context = database.GetObjectContext("UtilityLibraryExample"))
				{
					ListAppServer row = new ListAppServerFactory(context).CreateObject();
					row.Type = "Example" + Environment.TickCount;
					context.SaveChanges();
					Guid uid = (Guid)((object[])row.PrimaryKeyValues)[0];
					string result = "Type " + row.Type + " exists: " + DBUtility.AlreadyExists(context, "ListAppServer", "Type", row.Type)
						+ ", on another row: " + DBUtility.AlreadyExists(context, "ListAppServer", "Type", row.Type, uid);
					row.Delete();
					context.SaveChanges();
					return result;
				}
			}
			catch (Exception ex)
			{
				return "not reachable (" + ex.Message + "); create it with db/setup.sh";
			}
		}

		/// <summary>
		/// user32/gdi32 are not there under Mono: the call fails with its own exception.
		/// </summary>
		static string WindowsOnly(Func<object> call)
		{
			try
			{
				return call().ToString();
			}
			catch (Exception ex)
			{
				return "fails here (" + ex.GetType().Name + ": " + ex.Message.Split(' ')[0] + ")";
			}
		}

		static string WindowsOnly(Action call)
		{
			return WindowsOnly(() => { call(); return "done"; });
		}
	}
}
