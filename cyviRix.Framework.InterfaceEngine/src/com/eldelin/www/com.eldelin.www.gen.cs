namespace cyviRix.Framework.InterfaceEngine.com.eldelin.www {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void cyviRixAKCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void cyviRixRadiologyCompletedEventHandler(object sender, cyviRixRadiologyCompletedEventArgs e);
}
