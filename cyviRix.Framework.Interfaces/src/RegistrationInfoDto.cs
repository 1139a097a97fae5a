/*
 * Plain public fields describing a registered customer, its server and database, practice state,
 * and test-license and job-engine flags.
 */
namespace cyviRix.Framework.Interfaces {
    public class RegistrationInfoDto : object {
        
        public string CustomerName;

        public string CustomerNumber;

        public string ServerName;

        public string DatabaseName;

        public string PracticeState;

        public bool IsTestLicense;

        public bool IsJobEngineRunning;
    }
}
