using System.CodeDom.Compiler;

namespace cyviRix.Framework.InterfaceEngine.CIRImmunization
{
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void PingNoKeyCompletedEventHandler(object sender, PingNoKeyCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void QueryPatientImmRecordCompletedEventHandler(object sender, QueryPatientImmRecordCompletedEventArgs e);
}
