namespace cyviRix.Framework.InterfaceEngine.net.interfax.ws {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="InterFaxSoap", Namespace="http://www.interfax.cc")]
    public class InterFax : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private System.Threading.SendOrPostCallback GetListPPOperationCompleted;

        private System.Threading.SendOrPostCallback GetPPCardDetailsOperationCompleted;

        private System.Threading.SendOrPostCallback GetPPCardTransactionsOperationCompleted;

        private System.Threading.SendOrPostCallback GetPPCardTransactionsAsByteArrayOperationCompleted;

        private System.Threading.SendOrPostCallback FaxStatusExOperationCompleted;

        private System.Threading.SendOrPostCallback FaxQuery2OperationCompleted;

        private System.Threading.SendOrPostCallback FaxQueryOperationCompleted;

        private System.Threading.SendOrPostCallback FaxStatusOperationCompleted;

        private System.Threading.SendOrPostCallback FaxStatusXMLOperationCompleted;

        private System.Threading.SendOrPostCallback SendCharFaxOperationCompleted;

        private System.Threading.SendOrPostCallback SendfaxOperationCompleted;

        private System.Threading.SendOrPostCallback CancelFaxOperationCompleted;

        private System.Threading.SendOrPostCallback CancelBatchOperationCompleted;

        private System.Threading.SendOrPostCallback SendfaxExOperationCompleted;

        private System.Threading.SendOrPostCallback SendfaxEx_2OperationCompleted;

        private System.Threading.SendOrPostCallback ResendBroadcastFaxOperationCompleted;

        private System.Threading.SendOrPostCallback ReSendFaxOperationCompleted;

        private System.Threading.SendOrPostCallback GetFaxImageOperationCompleted;

        private System.Threading.SendOrPostCallback HideFaxOperationCompleted;

        private System.Threading.SendOrPostCallback HideBatchOperationCompleted;

        private System.Threading.SendOrPostCallback SendWordMailMergeOperationCompleted;

        private System.Threading.SendOrPostCallback GetSupportedFileTypesOperationCompleted;

        private System.Threading.SendOrPostCallback IsSupportedFileTypeOperationCompleted;

        private System.Threading.SendOrPostCallback StartFileUploadOperationCompleted;

        private System.Threading.SendOrPostCallback UploadFileChunkOperationCompleted;

        private System.Threading.SendOrPostCallback CancelFileUploadOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        public InterFax() {
            this.Url = "https://ws.interfax.net/dfs.asmx";
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public event GetListPPCompletedEventHandler GetListPPCompleted;
        
        public event GetPPCardDetailsCompletedEventHandler GetPPCardDetailsCompleted;
        
        public event GetPPCardTransactionsCompletedEventHandler GetPPCardTransactionsCompleted;
        
        public event GetPPCardTransactionsAsByteArrayCompletedEventHandler GetPPCardTransactionsAsByteArrayCompleted;
        
        public event FaxStatusExCompletedEventHandler FaxStatusExCompleted;
        
        public event FaxQuery2CompletedEventHandler FaxQuery2Completed;
        
        public event FaxQueryCompletedEventHandler FaxQueryCompleted;
        
        public event FaxStatusCompletedEventHandler FaxStatusCompleted;
        
        public event FaxStatusXMLCompletedEventHandler FaxStatusXMLCompleted;
        
        public event SendCharFaxCompletedEventHandler SendCharFaxCompleted;

        public event SendfaxCompletedEventHandler SendfaxCompleted;

        public event CancelFaxCompletedEventHandler CancelFaxCompleted;
        
        public event CancelBatchCompletedEventHandler CancelBatchCompleted;
        
        public event SendfaxExCompletedEventHandler SendfaxExCompleted;
        
        public event SendfaxEx_2CompletedEventHandler SendfaxEx_2Completed;
        
        public event ResendBroadcastFaxCompletedEventHandler ResendBroadcastFaxCompleted;
        
        public event ReSendFaxCompletedEventHandler ReSendFaxCompleted;
        
        public event GetFaxImageCompletedEventHandler GetFaxImageCompleted;
        
        public event HideFaxCompletedEventHandler HideFaxCompleted;
        
        public event HideBatchCompletedEventHandler HideBatchCompleted;
        
        public event SendWordMailMergeCompletedEventHandler SendWordMailMergeCompleted;
        
        public event GetSupportedFileTypesCompletedEventHandler GetSupportedFileTypesCompleted;
        
        public event IsSupportedFileTypeCompletedEventHandler IsSupportedFileTypeCompleted;
        
        public event StartFileUploadCompletedEventHandler StartFileUploadCompleted;
        
        public event UploadFileChunkCompletedEventHandler UploadFileChunkCompleted;
        
        public event CancelFileUploadCompletedEventHandler CancelFileUploadCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/GetListPP", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ListPPResult GetListPP(string Username, string Password) {
            object[] results = this.Invoke("GetListPP", new object[] {
                        Username,
                        Password});
            return ((ListPPResult)(results[0]));
        }
        
        public void GetListPPAsync(string Username, string Password) {
            this.GetListPPAsync(Username, Password, null);
        }
        
        public void GetListPPAsync(string Username, string Password, object userState) {
            if ((this.GetListPPOperationCompleted == null)) {
                this.GetListPPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetListPPOperationCompleted);
            }
            this.InvokeAsync("GetListPP", new object[] {
                        Username,
                        Password}, this.GetListPPOperationCompleted, userState);
        }
        
        private void OnGetListPPOperationCompleted(object arg) {
            if ((this.GetListPPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetListPPCompleted(this, new GetListPPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/GetPPCardDetails", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PPCardResult GetPPCardDetails(string Username, string Password, int PPCardID) {
            object[] results = this.Invoke("GetPPCardDetails", new object[] {
                        Username,
                        Password,
                        PPCardID});
            return ((PPCardResult)(results[0]));
        }
        
        public void GetPPCardDetailsAsync(string Username, string Password, int PPCardID) {
            this.GetPPCardDetailsAsync(Username, Password, PPCardID, null);
        }
        
        public void GetPPCardDetailsAsync(string Username, string Password, int PPCardID, object userState) {
            if ((this.GetPPCardDetailsOperationCompleted == null)) {
                this.GetPPCardDetailsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPPCardDetailsOperationCompleted);
            }
            this.InvokeAsync("GetPPCardDetails", new object[] {
                        Username,
                        Password,
                        PPCardID}, this.GetPPCardDetailsOperationCompleted, userState);
        }
        
        private void OnGetPPCardDetailsOperationCompleted(object arg) {
            if ((this.GetPPCardDetailsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPPCardDetailsCompleted(this, new GetPPCardDetailsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/GetPPCardTransactions", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PPCardTransactions GetPPCardTransactions(string Username, string Password, int PPCardID, int FirstResult, int NumOfResults) {
            object[] results = this.Invoke("GetPPCardTransactions", new object[] {
                        Username,
                        Password,
                        PPCardID,
                        FirstResult,
                        NumOfResults});
            return ((PPCardTransactions)(results[0]));
        }
        
        public void GetPPCardTransactionsAsync(string Username, string Password, int PPCardID, int FirstResult, int NumOfResults) {
            this.GetPPCardTransactionsAsync(Username, Password, PPCardID, FirstResult, NumOfResults, null);
        }
        
        public void GetPPCardTransactionsAsync(string Username, string Password, int PPCardID, int FirstResult, int NumOfResults, object userState) {
            if ((this.GetPPCardTransactionsOperationCompleted == null)) {
                this.GetPPCardTransactionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPPCardTransactionsOperationCompleted);
            }
            this.InvokeAsync("GetPPCardTransactions", new object[] {
                        Username,
                        Password,
                        PPCardID,
                        FirstResult,
                        NumOfResults}, this.GetPPCardTransactionsOperationCompleted, userState);
        }
        
        private void OnGetPPCardTransactionsOperationCompleted(object arg) {
            if ((this.GetPPCardTransactionsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPPCardTransactionsCompleted(this, new GetPPCardTransactionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/GetPPCardTransactionsAsByteArray", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PPCardTrasnactionsByteArray GetPPCardTransactionsAsByteArray(string Username, string Password, int Year, int Month) {
            object[] results = this.Invoke("GetPPCardTransactionsAsByteArray", new object[] {
                        Username,
                        Password,
                        Year,
                        Month});
            return ((PPCardTrasnactionsByteArray)(results[0]));
        }
        
        public void GetPPCardTransactionsAsByteArrayAsync(string Username, string Password, int Year, int Month) {
            this.GetPPCardTransactionsAsByteArrayAsync(Username, Password, Year, Month, null);
        }
        
        public void GetPPCardTransactionsAsByteArrayAsync(string Username, string Password, int Year, int Month, object userState) {
            if ((this.GetPPCardTransactionsAsByteArrayOperationCompleted == null)) {
                this.GetPPCardTransactionsAsByteArrayOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPPCardTransactionsAsByteArrayOperationCompleted);
            }
            this.InvokeAsync("GetPPCardTransactionsAsByteArray", new object[] {
                        Username,
                        Password,
                        Year,
                        Month}, this.GetPPCardTransactionsAsByteArrayOperationCompleted, userState);
        }
        
        private void OnGetPPCardTransactionsAsByteArrayOperationCompleted(object arg) {
            if ((this.GetPPCardTransactionsAsByteArrayCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPPCardTransactionsAsByteArrayCompleted(this, new GetPPCardTransactionsAsByteArrayCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/FaxStatusEx", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FaxItemEx[] FaxStatusEx(string Username, string Password, int LastTransactionID, int MaxItems, ref int TotalCount, ref int ListSize, ref int ResultCode) {
            object[] results = this.Invoke("FaxStatusEx", new object[] {
                        Username,
                        Password,
                        LastTransactionID,
                        MaxItems,
                        TotalCount,
                        ListSize,
                        ResultCode});
            TotalCount = ((int)(results[1]));
            ListSize = ((int)(results[2]));
            ResultCode = ((int)(results[3]));
            return ((FaxItemEx[])(results[0]));
        }
        
        public void FaxStatusExAsync(string Username, string Password, int LastTransactionID, int MaxItems, int TotalCount, int ListSize, int ResultCode) {
            this.FaxStatusExAsync(Username, Password, LastTransactionID, MaxItems, TotalCount, ListSize, ResultCode, null);
        }
        
        public void FaxStatusExAsync(string Username, string Password, int LastTransactionID, int MaxItems, int TotalCount, int ListSize, int ResultCode, object userState) {
            if ((this.FaxStatusExOperationCompleted == null)) {
                this.FaxStatusExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFaxStatusExOperationCompleted);
            }
            this.InvokeAsync("FaxStatusEx", new object[] {
                        Username,
                        Password,
                        LastTransactionID,
                        MaxItems,
                        TotalCount,
                        ListSize,
                        ResultCode}, this.FaxStatusExOperationCompleted, userState);
        }
        
        private void OnFaxStatusExOperationCompleted(object arg) {
            if ((this.FaxStatusExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FaxStatusExCompleted(this, new FaxStatusExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/FaxQuery2", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public FaxQueryResult FaxQuery2(string Username, string Password, QueryForm QueryForm, QueryControl QueryControl) {
            object[] results = this.Invoke("FaxQuery2", new object[] {
                        Username,
                        Password,
                        QueryForm,
                        QueryControl});
            return ((FaxQueryResult)(results[0]));
        }
        
        public void FaxQuery2Async(string Username, string Password, QueryForm QueryForm, QueryControl QueryControl) {
            this.FaxQuery2Async(Username, Password, QueryForm, QueryControl, null);
        }
        
        public void FaxQuery2Async(string Username, string Password, QueryForm QueryForm, QueryControl QueryControl, object userState) {
            if ((this.FaxQuery2OperationCompleted == null)) {
                this.FaxQuery2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnFaxQuery2OperationCompleted);
            }
            this.InvokeAsync("FaxQuery2", new object[] {
                        Username,
                        Password,
                        QueryForm,
                        QueryControl}, this.FaxQuery2OperationCompleted, userState);
        }
        
        private void OnFaxQuery2OperationCompleted(object arg) {
            if ((this.FaxQuery2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FaxQuery2Completed(this, new FaxQuery2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/FaxQuery", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FaxItemEx[] FaxQuery(string Username, string Password, string Verb, string VerbData, int MaxItems, ref int ResultCode) {
            object[] results = this.Invoke("FaxQuery", new object[] {
                        Username,
                        Password,
                        Verb,
                        VerbData,
                        MaxItems,
                        ResultCode});
            ResultCode = ((int)(results[1]));
            return ((FaxItemEx[])(results[0]));
        }
        
        public void FaxQueryAsync(string Username, string Password, string Verb, string VerbData, int MaxItems, int ResultCode) {
            this.FaxQueryAsync(Username, Password, Verb, VerbData, MaxItems, ResultCode, null);
        }
        
        public void FaxQueryAsync(string Username, string Password, string Verb, string VerbData, int MaxItems, int ResultCode, object userState) {
            if ((this.FaxQueryOperationCompleted == null)) {
                this.FaxQueryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFaxQueryOperationCompleted);
            }
            this.InvokeAsync("FaxQuery", new object[] {
                        Username,
                        Password,
                        Verb,
                        VerbData,
                        MaxItems,
                        ResultCode}, this.FaxQueryOperationCompleted, userState);
        }
        
        private void OnFaxQueryOperationCompleted(object arg) {
            if ((this.FaxQueryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FaxQueryCompleted(this, new FaxQueryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/FaxStatus", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public FaxItem[] FaxStatus(string Username, string Password, int LastTransactionID, int MaxItems, ref int TotalCount, ref int ListSize, ref int ResultCode) {
            object[] results = this.Invoke("FaxStatus", new object[] {
                        Username,
                        Password,
                        LastTransactionID,
                        MaxItems,
                        TotalCount,
                        ListSize,
                        ResultCode});
            TotalCount = ((int)(results[1]));
            ListSize = ((int)(results[2]));
            ResultCode = ((int)(results[3]));
            return ((FaxItem[])(results[0]));
        }
        
        public void FaxStatusAsync(string Username, string Password, int LastTransactionID, int MaxItems, int TotalCount, int ListSize, int ResultCode) {
            this.FaxStatusAsync(Username, Password, LastTransactionID, MaxItems, TotalCount, ListSize, ResultCode, null);
        }
        
        public void FaxStatusAsync(string Username, string Password, int LastTransactionID, int MaxItems, int TotalCount, int ListSize, int ResultCode, object userState) {
            if ((this.FaxStatusOperationCompleted == null)) {
                this.FaxStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFaxStatusOperationCompleted);
            }
            this.InvokeAsync("FaxStatus", new object[] {
                        Username,
                        Password,
                        LastTransactionID,
                        MaxItems,
                        TotalCount,
                        ListSize,
                        ResultCode}, this.FaxStatusOperationCompleted, userState);
        }
        
        private void OnFaxStatusOperationCompleted(object arg) {
            if ((this.FaxStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FaxStatusCompleted(this, new FaxStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/FaxStatusXML", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string FaxStatusXML(string Username, string Password, int LastTransactionID, int MaxItems, ref int TotalCount, ref int ListSize, ref int ResultCode) {
            object[] results = this.Invoke("FaxStatusXML", new object[] {
                        Username,
                        Password,
                        LastTransactionID,
                        MaxItems,
                        TotalCount,
                        ListSize,
                        ResultCode});
            TotalCount = ((int)(results[1]));
            ListSize = ((int)(results[2]));
            ResultCode = ((int)(results[3]));
            return ((string)(results[0]));
        }
        
        public void FaxStatusXMLAsync(string Username, string Password, int LastTransactionID, int MaxItems, int TotalCount, int ListSize, int ResultCode) {
            this.FaxStatusXMLAsync(Username, Password, LastTransactionID, MaxItems, TotalCount, ListSize, ResultCode, null);
        }
        
        public void FaxStatusXMLAsync(string Username, string Password, int LastTransactionID, int MaxItems, int TotalCount, int ListSize, int ResultCode, object userState) {
            if ((this.FaxStatusXMLOperationCompleted == null)) {
                this.FaxStatusXMLOperationCompleted = new System.Threading.SendOrPostCallback(this.OnFaxStatusXMLOperationCompleted);
            }
            this.InvokeAsync("FaxStatusXML", new object[] {
                        Username,
                        Password,
                        LastTransactionID,
                        MaxItems,
                        TotalCount,
                        ListSize,
                        ResultCode}, this.FaxStatusXMLOperationCompleted, userState);
        }
        
        private void OnFaxStatusXMLOperationCompleted(object arg) {
            if ((this.FaxStatusXMLCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.FaxStatusXMLCompleted(this, new FaxStatusXMLCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/SendCharFax", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long SendCharFax(string Username, string Password, string FaxNumber, string Data, string FileType) {
            object[] results = this.Invoke("SendCharFax", new object[] {
                        Username,
                        Password,
                        FaxNumber,
                        Data,
                        FileType});
            return ((long)(results[0]));
        }
        
        public void SendCharFaxAsync(string Username, string Password, string FaxNumber, string Data, string FileType) {
            this.SendCharFaxAsync(Username, Password, FaxNumber, Data, FileType, null);
        }
        
        public void SendCharFaxAsync(string Username, string Password, string FaxNumber, string Data, string FileType, object userState) {
            if ((this.SendCharFaxOperationCompleted == null)) {
                this.SendCharFaxOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendCharFaxOperationCompleted);
            }
            this.InvokeAsync("SendCharFax", new object[] {
                        Username,
                        Password,
                        FaxNumber,
                        Data,
                        FileType}, this.SendCharFaxOperationCompleted, userState);
        }
        
        private void OnSendCharFaxOperationCompleted(object arg) {
            if ((this.SendCharFaxCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendCharFaxCompleted(this, new SendCharFaxCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/Sendfax", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long Sendfax(string Username, string Password, string FaxNumber, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FileData, string FileType) {
            object[] results = this.Invoke("Sendfax", new object[] {
                        Username,
                        Password,
                        FaxNumber,
                        FileData,
                        FileType});
            return ((long)(results[0]));
        }
        
        public void SendfaxAsync(string Username, string Password, string FaxNumber, byte[] FileData, string FileType) {
            this.SendfaxAsync(Username, Password, FaxNumber, FileData, FileType, null);
        }
        
        public void SendfaxAsync(string Username, string Password, string FaxNumber, byte[] FileData, string FileType, object userState) {
            if ((this.SendfaxOperationCompleted == null)) {
                this.SendfaxOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendfaxOperationCompleted);
            }
            this.InvokeAsync("Sendfax", new object[] {
                        Username,
                        Password,
                        FaxNumber,
                        FileData,
                        FileType}, this.SendfaxOperationCompleted, userState);
        }
        
        private void OnSendfaxOperationCompleted(object arg) {
            if ((this.SendfaxCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendfaxCompleted(this, new SendfaxCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/CancelFax", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CancelFax(string Username, string Password, int TransactionID) {
            object[] results = this.Invoke("CancelFax", new object[] {
                        Username,
                        Password,
                        TransactionID});
            return ((int)(results[0]));
        }
        
        public void CancelFaxAsync(string Username, string Password, int TransactionID) {
            this.CancelFaxAsync(Username, Password, TransactionID, null);
        }
        
        public void CancelFaxAsync(string Username, string Password, int TransactionID, object userState) {
            if ((this.CancelFaxOperationCompleted == null)) {
                this.CancelFaxOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelFaxOperationCompleted);
            }
            this.InvokeAsync("CancelFax", new object[] {
                        Username,
                        Password,
                        TransactionID}, this.CancelFaxOperationCompleted, userState);
        }
        
        private void OnCancelFaxOperationCompleted(object arg) {
            if ((this.CancelFaxCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelFaxCompleted(this, new CancelFaxCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/CancelBatch", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CancelBatch(string Username, string Password, int ParentTransactionID) {
            object[] results = this.Invoke("CancelBatch", new object[] {
                        Username,
                        Password,
                        ParentTransactionID});
            return ((int)(results[0]));
        }
        
        public void CancelBatchAsync(string Username, string Password, int ParentTransactionID) {
            this.CancelBatchAsync(Username, Password, ParentTransactionID, null);
        }
        
        public void CancelBatchAsync(string Username, string Password, int ParentTransactionID, object userState) {
            if ((this.CancelBatchOperationCompleted == null)) {
                this.CancelBatchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelBatchOperationCompleted);
            }
            this.InvokeAsync("CancelBatch", new object[] {
                        Username,
                        Password,
                        ParentTransactionID}, this.CancelBatchOperationCompleted, userState);
        }
        
        private void OnCancelBatchOperationCompleted(object arg) {
            if ((this.CancelBatchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelBatchCompleted(this, new CancelBatchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/SendfaxEx", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long SendfaxEx(string Username, string Password, string FaxNumbers, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FilesData, string FileTypes, string FileSizes, System.DateTime Postpone, bool IsHighResolution, string CSID, string Subject, string ReplyAddress) {
            object[] results = this.Invoke("SendfaxEx", new object[] {
                        Username,
                        Password,
                        FaxNumbers,
                        FilesData,
                        FileTypes,
                        FileSizes,
                        Postpone,
                        IsHighResolution,
                        CSID,
                        Subject,
                        ReplyAddress});
            return ((long)(results[0]));
        }
        
        public void SendfaxExAsync(string Username, string Password, string FaxNumbers, byte[] FilesData, string FileTypes, string FileSizes, System.DateTime Postpone, bool IsHighResolution, string CSID, string Subject, string ReplyAddress) {
            this.SendfaxExAsync(Username, Password, FaxNumbers, FilesData, FileTypes, FileSizes, Postpone, IsHighResolution, CSID, Subject, ReplyAddress, null);
        }
        
        public void SendfaxExAsync(string Username, string Password, string FaxNumbers, byte[] FilesData, string FileTypes, string FileSizes, System.DateTime Postpone, bool IsHighResolution, string CSID, string Subject, string ReplyAddress, object userState) {
            if ((this.SendfaxExOperationCompleted == null)) {
                this.SendfaxExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendfaxExOperationCompleted);
            }
            this.InvokeAsync("SendfaxEx", new object[] {
                        Username,
                        Password,
                        FaxNumbers,
                        FilesData,
                        FileTypes,
                        FileSizes,
                        Postpone,
                        IsHighResolution,
                        CSID,
                        Subject,
                        ReplyAddress}, this.SendfaxExOperationCompleted, userState);
        }
        
        private void OnSendfaxExOperationCompleted(object arg) {
            if ((this.SendfaxExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendfaxExCompleted(this, new SendfaxExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/SendfaxEx_2", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long SendfaxEx_2(string Username, string Password, string FaxNumbers, string Contacts, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] FilesData, string FileTypes, string FileSizes, System.DateTime Postpone, int RetriesToPerform, string CSID, string PageHeader, string JobID, string Subject, string ReplyAddress, string PageSize, string PageOrientation, bool IsHighResolution, bool IsFineRendering) {
            object[] results = this.Invoke("SendfaxEx_2", new object[] {
                        Username,
                        Password,
                        FaxNumbers,
                        Contacts,
                        FilesData,
                        FileTypes,
                        FileSizes,
                        Postpone,
                        RetriesToPerform,
                        CSID,
                        PageHeader,
                        JobID,
                        Subject,
                        ReplyAddress,
                        PageSize,
                        PageOrientation,
                        IsHighResolution,
                        IsFineRendering});
            return ((long)(results[0]));
        }
        
        public void SendfaxEx_2Async(string Username, string Password, string FaxNumbers, string Contacts, byte[] FilesData, string FileTypes, string FileSizes, System.DateTime Postpone, int RetriesToPerform, string CSID, string PageHeader, string JobID, string Subject, string ReplyAddress, string PageSize, string PageOrientation, bool IsHighResolution, bool IsFineRendering) {
            this.SendfaxEx_2Async(Username, Password, FaxNumbers, Contacts, FilesData, FileTypes, FileSizes, Postpone, RetriesToPerform, CSID, PageHeader, JobID, Subject, ReplyAddress, PageSize, PageOrientation, IsHighResolution, IsFineRendering, null);
        }
        
        public void SendfaxEx_2Async(string Username, string Password, string FaxNumbers, string Contacts, byte[] FilesData, string FileTypes, string FileSizes, System.DateTime Postpone, int RetriesToPerform, string CSID, string PageHeader, string JobID, string Subject, string ReplyAddress, string PageSize, string PageOrientation, bool IsHighResolution, bool IsFineRendering, object userState) {
            if ((this.SendfaxEx_2OperationCompleted == null)) {
                this.SendfaxEx_2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendfaxEx_2OperationCompleted);
            }
            this.InvokeAsync("SendfaxEx_2", new object[] {
                        Username,
                        Password,
                        FaxNumbers,
                        Contacts,
                        FilesData,
                        FileTypes,
                        FileSizes,
                        Postpone,
                        RetriesToPerform,
                        CSID,
                        PageHeader,
                        JobID,
                        Subject,
                        ReplyAddress,
                        PageSize,
                        PageOrientation,
                        IsHighResolution,
                        IsFineRendering}, this.SendfaxEx_2OperationCompleted, userState);
        }
        
        private void OnSendfaxEx_2OperationCompleted(object arg) {
            if ((this.SendfaxEx_2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendfaxEx_2Completed(this, new SendfaxEx_2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/ResendBroadcastFax", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long ResendBroadcastFax(string Username, string Password, long ParentTransactionID, string Subject, bool SendErrorsOnly) {
            object[] results = this.Invoke("ResendBroadcastFax", new object[] {
                        Username,
                        Password,
                        ParentTransactionID,
                        Subject,
                        SendErrorsOnly});
            return ((long)(results[0]));
        }
        
        public void ResendBroadcastFaxAsync(string Username, string Password, long ParentTransactionID, string Subject, bool SendErrorsOnly) {
            this.ResendBroadcastFaxAsync(Username, Password, ParentTransactionID, Subject, SendErrorsOnly, null);
        }
        
        public void ResendBroadcastFaxAsync(string Username, string Password, long ParentTransactionID, string Subject, bool SendErrorsOnly, object userState) {
            if ((this.ResendBroadcastFaxOperationCompleted == null)) {
                this.ResendBroadcastFaxOperationCompleted = new System.Threading.SendOrPostCallback(this.OnResendBroadcastFaxOperationCompleted);
            }
            this.InvokeAsync("ResendBroadcastFax", new object[] {
                        Username,
                        Password,
                        ParentTransactionID,
                        Subject,
                        SendErrorsOnly}, this.ResendBroadcastFaxOperationCompleted, userState);
        }
        
        private void OnResendBroadcastFaxOperationCompleted(object arg) {
            if ((this.ResendBroadcastFaxCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ResendBroadcastFaxCompleted(this, new ResendBroadcastFaxCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/ReSendFax", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long ReSendFax(string Username, string Password, long TransactionID, string FaxNumber) {
            object[] results = this.Invoke("ReSendFax", new object[] {
                        Username,
                        Password,
                        TransactionID,
                        FaxNumber});
            return ((long)(results[0]));
        }
        
        public void ReSendFaxAsync(string Username, string Password, long TransactionID, string FaxNumber) {
            this.ReSendFaxAsync(Username, Password, TransactionID, FaxNumber, null);
        }
        
        public void ReSendFaxAsync(string Username, string Password, long TransactionID, string FaxNumber, object userState) {
            if ((this.ReSendFaxOperationCompleted == null)) {
                this.ReSendFaxOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReSendFaxOperationCompleted);
            }
            this.InvokeAsync("ReSendFax", new object[] {
                        Username,
                        Password,
                        TransactionID,
                        FaxNumber}, this.ReSendFaxOperationCompleted, userState);
        }
        
        private void OnReSendFaxOperationCompleted(object arg) {
            if ((this.ReSendFaxCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReSendFaxCompleted(this, new ReSendFaxCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/GetFaxImage", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long GetFaxImage(string Username, string Password, long TransactionID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] ref byte[] Image) {
            object[] results = this.Invoke("GetFaxImage", new object[] {
                        Username,
                        Password,
                        TransactionID,
                        Image});
            Image = ((byte[])(results[1]));
            return ((long)(results[0]));
        }
        
        public void GetFaxImageAsync(string Username, string Password, long TransactionID, byte[] Image) {
            this.GetFaxImageAsync(Username, Password, TransactionID, Image, null);
        }
        
        public void GetFaxImageAsync(string Username, string Password, long TransactionID, byte[] Image, object userState) {
            if ((this.GetFaxImageOperationCompleted == null)) {
                this.GetFaxImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFaxImageOperationCompleted);
            }
            this.InvokeAsync("GetFaxImage", new object[] {
                        Username,
                        Password,
                        TransactionID,
                        Image}, this.GetFaxImageOperationCompleted, userState);
        }
        
        private void OnGetFaxImageOperationCompleted(object arg) {
            if ((this.GetFaxImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFaxImageCompleted(this, new GetFaxImageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/HideFax", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int HideFax(string Username, string Password, int TransactionID) {
            object[] results = this.Invoke("HideFax", new object[] {
                        Username,
                        Password,
                        TransactionID});
            return ((int)(results[0]));
        }
        
        public void HideFaxAsync(string Username, string Password, int TransactionID) {
            this.HideFaxAsync(Username, Password, TransactionID, null);
        }
        
        public void HideFaxAsync(string Username, string Password, int TransactionID, object userState) {
            if ((this.HideFaxOperationCompleted == null)) {
                this.HideFaxOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHideFaxOperationCompleted);
            }
            this.InvokeAsync("HideFax", new object[] {
                        Username,
                        Password,
                        TransactionID}, this.HideFaxOperationCompleted, userState);
        }
        
        private void OnHideFaxOperationCompleted(object arg) {
            if ((this.HideFaxCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HideFaxCompleted(this, new HideFaxCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/HideBatch", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int HideBatch(string Username, string Password, int ParentTransactionID) {
            object[] results = this.Invoke("HideBatch", new object[] {
                        Username,
                        Password,
                        ParentTransactionID});
            return ((int)(results[0]));
        }
        
        public void HideBatchAsync(string Username, string Password, int ParentTransactionID) {
            this.HideBatchAsync(Username, Password, ParentTransactionID, null);
        }
        
        public void HideBatchAsync(string Username, string Password, int ParentTransactionID, object userState) {
            if ((this.HideBatchOperationCompleted == null)) {
                this.HideBatchOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHideBatchOperationCompleted);
            }
            this.InvokeAsync("HideBatch", new object[] {
                        Username,
                        Password,
                        ParentTransactionID}, this.HideBatchOperationCompleted, userState);
        }
        
        private void OnHideBatchOperationCompleted(object arg) {
            if ((this.HideBatchCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HideBatchCompleted(this, new HideBatchCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/SendWordMailMerge", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long SendWordMailMerge(string Username, string Password, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Document, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] List, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Options) {
            object[] results = this.Invoke("SendWordMailMerge", new object[] {
                        Username,
                        Password,
                        Document,
                        List,
                        Options});
            return ((long)(results[0]));
        }
        
        public void SendWordMailMergeAsync(string Username, string Password, byte[] Document, byte[] List, byte[] Options) {
            this.SendWordMailMergeAsync(Username, Password, Document, List, Options, null);
        }
        
        public void SendWordMailMergeAsync(string Username, string Password, byte[] Document, byte[] List, byte[] Options, object userState) {
            if ((this.SendWordMailMergeOperationCompleted == null)) {
                this.SendWordMailMergeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendWordMailMergeOperationCompleted);
            }
            this.InvokeAsync("SendWordMailMerge", new object[] {
                        Username,
                        Password,
                        Document,
                        List,
                        Options}, this.SendWordMailMergeOperationCompleted, userState);
        }
        
        private void OnSendWordMailMergeOperationCompleted(object arg) {
            if ((this.SendWordMailMergeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendWordMailMergeCompleted(this, new SendWordMailMergeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/GetSupportedFileTypes", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSupportedFileTypes() {
            object[] results = this.Invoke("GetSupportedFileTypes", new object[0]);
            return ((string)(results[0]));
        }
        
        public void GetSupportedFileTypesAsync() {
            this.GetSupportedFileTypesAsync(null);
        }
        
        public void GetSupportedFileTypesAsync(object userState) {
            if ((this.GetSupportedFileTypesOperationCompleted == null)) {
                this.GetSupportedFileTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSupportedFileTypesOperationCompleted);
            }
            this.InvokeAsync("GetSupportedFileTypes", new object[0], this.GetSupportedFileTypesOperationCompleted, userState);
        }
        
        private void OnGetSupportedFileTypesOperationCompleted(object arg) {
            if ((this.GetSupportedFileTypesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSupportedFileTypesCompleted(this, new GetSupportedFileTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/IsSupportedFileType", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsSupportedFileType(string FileType) {
            object[] results = this.Invoke("IsSupportedFileType", new object[] {
                        FileType});
            return ((bool)(results[0]));
        }
        
        public void IsSupportedFileTypeAsync(string FileType) {
            this.IsSupportedFileTypeAsync(FileType, null);
        }
        
        public void IsSupportedFileTypeAsync(string FileType, object userState) {
            if ((this.IsSupportedFileTypeOperationCompleted == null)) {
                this.IsSupportedFileTypeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnIsSupportedFileTypeOperationCompleted);
            }
            this.InvokeAsync("IsSupportedFileType", new object[] {
                        FileType}, this.IsSupportedFileTypeOperationCompleted, userState);
        }
        
        private void OnIsSupportedFileTypeOperationCompleted(object arg) {
            if ((this.IsSupportedFileTypeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.IsSupportedFileTypeCompleted(this, new IsSupportedFileTypeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/StartFileUpload", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int StartFileUpload(string Username, string Password, ref string SessionID) {
            object[] results = this.Invoke("StartFileUpload", new object[] {
                        Username,
                        Password,
                        SessionID});
            SessionID = ((string)(results[1]));
            return ((int)(results[0]));
        }
        
        public void StartFileUploadAsync(string Username, string Password, string SessionID) {
            this.StartFileUploadAsync(Username, Password, SessionID, null);
        }
        
        public void StartFileUploadAsync(string Username, string Password, string SessionID, object userState) {
            if ((this.StartFileUploadOperationCompleted == null)) {
                this.StartFileUploadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnStartFileUploadOperationCompleted);
            }
            this.InvokeAsync("StartFileUpload", new object[] {
                        Username,
                        Password,
                        SessionID}, this.StartFileUploadOperationCompleted, userState);
        }
        
        private void OnStartFileUploadOperationCompleted(object arg) {
            if ((this.StartFileUploadCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.StartFileUploadCompleted(this, new StartFileUploadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/UploadFileChunk", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UploadFileChunk(string SessionID, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Chunk, bool IsLast) {
            object[] results = this.Invoke("UploadFileChunk", new object[] {
                        SessionID,
                        Chunk,
                        IsLast});
            return ((int)(results[0]));
        }
        
        public void UploadFileChunkAsync(string SessionID, byte[] Chunk, bool IsLast) {
            this.UploadFileChunkAsync(SessionID, Chunk, IsLast, null);
        }
        
        public void UploadFileChunkAsync(string SessionID, byte[] Chunk, bool IsLast, object userState) {
            if ((this.UploadFileChunkOperationCompleted == null)) {
                this.UploadFileChunkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadFileChunkOperationCompleted);
            }
            this.InvokeAsync("UploadFileChunk", new object[] {
                        SessionID,
                        Chunk,
                        IsLast}, this.UploadFileChunkOperationCompleted, userState);
        }
        
        private void OnUploadFileChunkOperationCompleted(object arg) {
            if ((this.UploadFileChunkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadFileChunkCompleted(this, new UploadFileChunkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.interfax.cc/CancelFileUpload", RequestNamespace="http://www.interfax.cc", ResponseNamespace="http://www.interfax.cc", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CancelFileUpload(string SessionID) {
            object[] results = this.Invoke("CancelFileUpload", new object[] {
                        SessionID});
            return ((int)(results[0]));
        }
        
        public void CancelFileUploadAsync(string SessionID) {
            this.CancelFileUploadAsync(SessionID, null);
        }
        
        public void CancelFileUploadAsync(string SessionID, object userState) {
            if ((this.CancelFileUploadOperationCompleted == null)) {
                this.CancelFileUploadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelFileUploadOperationCompleted);
            }
            this.InvokeAsync("CancelFileUpload", new object[] {
                        SessionID}, this.CancelFileUploadOperationCompleted, userState);
        }
        
        private void OnCancelFileUploadOperationCompleted(object arg) {
            if ((this.CancelFileUploadCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelFileUploadCompleted(this, new CancelFileUploadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
