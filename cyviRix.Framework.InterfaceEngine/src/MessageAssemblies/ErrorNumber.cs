// The error codes ADT04 passes to HL7InterfaceException (missing class): the keys of LogError's message table they name.
namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	public static class ErrorNumber
	{
		public const int General = 0;
		public const int GenderNotFound = 3;
		public const int LanguageNotFound = 4;
		public const int MaritalStatusNotFound = 5;
		public const int EthnicityNotFound = 6;
		public const int RaceNotFound = 7;
		public const int PhoneTypeNotFound = 8;
		public const int ProviderNotFound = 9;
		public const int ServiceSiteNotFound = 10;
		public const int PatientClassNotFound = 26;
	}
}
