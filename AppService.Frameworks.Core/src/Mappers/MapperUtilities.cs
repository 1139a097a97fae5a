/*
 * Splits a semicolon-separated string into GUIDs, and, for diagnosis ids, also into the entries
 * that aren't GUIDs. Entries that don't parse are dropped from the GUID list. SplitCodes then
 * takes the raw entries minus the string forms of the parsed GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppService.Frameworks.Core.Mappers
{
	public class MapperUtilities
	{
		public static IEnumerable<Guid> SplitGuids(string guids)
		{
			if (string.IsNullOrWhiteSpace(guids) == true)
				return Enumerable.Empty<Guid>();

			// Empty entries from ";;" are removed, and the result is built into a list right away.
			return guids.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
				.Select(e => TryParseNullableGuid(e))
				.Where(e => e.HasValue)
				.Select(e => e.Value)
				.ToList();
		}

		public static Guid? TryParseNullableGuid(string guid)
		{
			Guid parsedGuid;

			if (Guid.TryParse(guid, out parsedGuid))
			{
				return parsedGuid;
			}

			return null;
		}

        public static SplitDiagnosisIds SplitDiagnosisIds(string ids)
        {
            var parsedIds = SplitGuids(ids);
            // For example, "11111111-1111-1111-1111-111111111111;ABC" gives that one GUID in Ids
            // and "ABC" in Codes.
            return new SplitDiagnosisIds
            {
                Ids = parsedIds,
                Codes = SplitCodes(ids, parsedIds)
            };
        }

        private static IEnumerable<String> SplitCodes(string codes, IEnumerable<Guid> foundIds)
        {
            if (string.IsNullOrWhiteSpace(codes) == true) return Enumerable.Empty<String>();

            var foundIdStrings = foundIds.Select(x => x.ToString()).ToList();

            // Except compares strings exactly and returns distinct entries. A GUID that is
            // uppercase or in braces parses into Ids but doesn't equal the lowercase "D" form from
            // Guid.ToString, so it also stays in Codes.
            return codes.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                .Except(foundIdStrings)
                .ToList();
        }
    }

	public class SplitDiagnosisIds
    {
        public IEnumerable<Guid> Ids { get; set; }
        public IEnumerable<String> Codes { get; set; }
    }

}
