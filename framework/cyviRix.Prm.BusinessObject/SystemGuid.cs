using System;

namespace cyviRix.Prm.BusinessObject
{
	/// <summary>
	/// Fixed uids of rows the code refers to (business object constants, written from their callers; db/03_seed.sql
	/// holds the rows).
	/// </summary>
	public static class SystemGuid
	{
		/// <summary>The job engine's own JobSchedule row.</summary>
		public static readonly Guid JobScheduler = new Guid("6A55A3D1-B794-4B55-859B-246B79665D2D");

		// JobScheduleTimeBase rows
		public static readonly Guid JobTimeIntervalRunOnce = new Guid("A79C917C-B0AB-4F23-A513-54DF890EF647");
		public static readonly Guid JobTimeIntervalSeconds = new Guid("9DF6AC17-D08A-4E23-9ADE-3767052FE9EB");
		public static readonly Guid JobTimeIntervalMinutes = new Guid("0898DE28-7A7C-4C0A-B012-BA05460E5A47");
		public static readonly Guid JobTimeIntervalHourly = new Guid("A69F6306-F179-4183-A4CC-8797B4E1437F");

		// Message types
		public static readonly Guid TaskMessageType = new Guid("27BFD135-2E96-468B-9891-0D931D57AE70");
		public static readonly Guid JobEngineSubMessageType = new Guid("8FCF1B7E-8CEF-49F0-B1F6-4568E8530097");
	}
}
