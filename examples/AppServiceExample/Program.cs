using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Xml;
using System.Xml.Linq;
using AppService.Frameworks.Core;
using AppService.Frameworks.Core.Dependencies;
using AppService.Frameworks.Core.Extensions;
using AppService.Frameworks.Core.Mappers;
using AppService.Frameworks.Core.Native;
using cyviRix.Framework.Interfaces;
using StructureMap;

namespace AppServiceExample
{
    /// <summary>
    /// Runs the helpers of AppService.Frameworks.Core and the DTOs of cyviRix.Framework.Interfaces once each
    /// and prints what they give.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Void has no counterpart in VisitStateDto and Unknown none in VisitState, so the mapper
        /// is also shown on members that do not match.
        /// </summary>
        private enum VisitState { Open, Billed, Void }
        private enum VisitStateDto { Unknown, Open, Billed }

        // The obsolete IMappingService that ObjectExtensions.Map finds through DependencyService.
        private sealed class PatientNameMapper : IMappingService
        {
            public void Map<TSource, TTarget>(TSource source, out TTarget target)
            {
                target = Map<TSource, TTarget>(source);
            }

            /// <summary>
            /// Both casts go through object, so any TSource or TTarget other than string throws
            /// InvalidCastException.
            /// </summary>
            public TTarget Map<TSource, TTarget>(TSource source)
            {
                var name = ((string)(object)source).PartitionByLastIndexAndTrim(",");
                return (TTarget)(object)(name.Section2 + " " + name.Section1);
            }

            public TTarget Map<TTarget>(params MappingParam[] parameters)
            {
                // string.Join writes null values as empty, and an empty parameter list gives an
                // empty string.
                return (TTarget)(object)string.Join(" ", parameters.Select(p => p.Value));
            }
        }

        public static int Main()
        {
            Console.WriteLine("-- strings and dictionaries");
            // The name has two dots, so this exercises the split at the last one.
            var file = "report.2024.pdf".PartitionByLastIndex(".");
            // "4x" does not parse, and the ?. shows ParseToInt returns a nullable, printed here as
            // "null".
            Console.WriteLine($"'{file.Section1}' + '{file.Separator}' + '{file.Section2}'; ParseToInt(\"42\") = {"42".ParseToInt()}, ParseToInt(\"4x\") = {"4x".ParseToInt()?.ToString() ?? "null"}");
            Console.WriteLine($"base64 '{"visit note".ToBase64Http()}' -> '{"visit note".ToBase64Http().FromBase64Http()}'; SingleCamelCase(\"PatientUid\") = {"PatientUid".SingleCamelCase()}");
            IDictionary<string, object> settings = new Dictionary<string, object> { { "retries", 3 }, { "enabled", "true" } };
            // Only an extension can bind out bool here, since the dictionary's own TryGetValue
            // takes out object. The stored value is the string "true", not a bool.
            settings.TryGetValue("enabled", out bool enabled);
            Console.WriteLine($"retries = {settings.GetIntOrDefault("retries")}, timeout = {settings.GetIntOrDefault("timeout", 30)}, enabled = {enabled}");
            Console.WriteLine($"MinBy length of [visit, note, appointment] = {new[] { "visit", "note", "appointment" }.MinBy(s => s.Length)}; MinBy of [7, 3, 5] = {new[] { 7, 3, 5 }.MinBy(x => x)}");

            Console.WriteLine("-- XML");
            var patient = XElement.Parse("<Patient Uid='2f1c6a8e-5d0b-4f7e-9a43-0c5e1b7d9f21' Age='47' Active='true'><Name>Doe, Jane</Name></Patient>");
            Console.WriteLine($"Uid {patient.FunnelGuid("Uid")}, Age {patient.FunnelInt("Age")}, Active {patient.FunnelBool("Active")}, Missing '{patient.FunnelString("Missing")}'");
            var doc = new XmlDocument();
            doc.LoadXml("<Visit><Date>1/1/1900</Date><Note/></Visit>");
            Console.WriteLine($"Visit date {doc.FunnelDateTime("/Visit/Date"):yyyy-MM-dd} (1/1/1900 means none), note {doc.FunnelString("/Visit/Note") ?? "null"}");

            Console.WriteLine("-- enum and id mappers");
            var states = EnumMapper<VisitState, VisitStateDto>.GetEnumMapper;
            Console.WriteLine($"Billed -> {states.Map(VisitState.Billed)}, Void -> {states.Map(VisitState.Void)}, Open <- {states.Map(VisitStateDto.Open)}, Void as nullable -> {states.MapNullable(VisitState.Void)?.ToString() ?? "null"}");
            Console.WriteLine($"AuditModes 3 is a defined flag: {EnumExtensions.IsDefinedFlag(typeof(AuditModes), 3)}, 4: {EnumExtensions.IsDefinedFlag(typeof(AuditModes), 4)}");
            var diagnoses = MapperUtilities.SplitDiagnosisIds("E11.9;8c3e2a5b-1d4f-4e6a-b7c8-9d0e1f2a3b4c;I10");
            Console.WriteLine($"diagnosis ids {string.Join(",", diagnoses.Ids)}; codes {string.Join(",", diagnoses.Codes)}");

            Console.WriteLine("-- query strings");
            Console.WriteLine(HttpUtilities.AddQueryString("https://portal.example/api/visits", "patient", "Doe, Jane"));
            Console.WriteLine(HttpUtilities.AddQueryString("https://portal.example/api/visits?page=2", new Dictionary<string, string> { { "from", "2024-01-01" }, { "to", "2024-12-31" } }));

            Console.WriteLine("-- DependencyService with a StructureMap container");
            // ObjectExtensions.Map resolves IMappingService through this static container, so it
            // must be set before the Map calls on the next line.
            DependencyService.IoCContainer = new Container(c => c.For<IMappingService>().Use<PatientNameMapper>());
            Console.WriteLine($"'Doe, Jane' maps to '{"Doe, Jane".Map<string, string>()}'; list maps to {string.Join(" / ", new List<string> { "Roe, Richard", "Poe, Ann" }.MapType<string, string>())}");
            // IoCContainer is static, so the registration above stays in place until this call.
            DependencyService.DeleteContainer();

            Console.WriteLine("-- 006 DTOs");
            var lockType = LockType.ExampleResourceSpecificLockType(new Guid("8c3e2a5b-1d4f-4e6a-b7c8-9d0e1f2a3b4c"));
            Console.WriteLine($"lock {(string)lockType}, parent {lockType.Parent}, grandparent {lockType.Parent.Parent}, equals 'visitnote': {LockType.VisitNote.Equals(new LockType("visitnote"))}");
            var query = new ReportQueryInfo { QueryType = "StoredProcedure", QueryText = "GetVisitSummary" };
            Console.WriteLine($"report query {query}");
            var entry = new UserDirectoryEntry { AccountName = "jdoe", FirstName = "Jane", LastName = "Doe" };
            Console.WriteLine($"directory entry {entry.AccountName}: {entry.FirstName} {entry.LastName} ({entry.Count} fields)");

            Console.WriteLine("-- NativeAuthentication");
            // The result depends on the machine's domain and its accounts. sid is read only when
            // valid is true.
            var valid = NativeAuthentication.Validate("jdoe", "secret", Environment.UserDomainName, out SecurityIdentifier sid, out string error);
            Console.WriteLine(valid ? $"valid, SID {sid}" : $"refused: {error}");
            return 0;
        }
    }
}
