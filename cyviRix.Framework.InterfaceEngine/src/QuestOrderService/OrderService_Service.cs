using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Web.Services;
using System.Web.Services.Protocols;


namespace cyviRix.Framework.InterfaceEngine.QuestOrderService
{
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void submitOrderCompletedEventHandler(object sender, submitOrderCompletedEventArgs e);
    [GeneratedCode("System.Web.Services", "4.0.30319.17929")]
    public delegate void validateOrderCompletedEventHandler(object sender, validateOrderCompletedEventArgs e);
}
