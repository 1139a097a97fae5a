using System.CodeDom.Compiler;
using System.ComponentModel;


namespace cyviRix.Framework.InterfaceEngine.QuestResultService
{
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void acknowledgeHL7ResultsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void acknowledgeResultsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void getHL7ResultsCompletedEventHandler(object sender, getHL7ResultsCompletedEventArgs e);
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void getMoreHL7ResultsCompletedEventHandler(object sender, getMoreHL7ResultsCompletedEventArgs e);
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void getMoreResultsCompletedEventHandler(object sender, getMoreResultsCompletedEventArgs e);
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void getProviderAccountsCompletedEventHandler(object sender, getProviderAccountsCompletedEventArgs e);
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void getResultsCompletedEventHandler(object sender, getResultsCompletedEventArgs e);
}
