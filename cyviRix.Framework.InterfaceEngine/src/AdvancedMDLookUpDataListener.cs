/*
 * Logs in to a remote XML-over-HTTP service using credentials from the job schedule's Control XML.
 * If login succeeds, it downloads three code lists (procedure, diagnosis, procedure modifier) and
 * inserts or updates matching rows in the local list tables. StartJob opens an object context and
 * passes it to Get_XMLMessage, which copies the parameters into fields, calls CheckLogin, and runs
 * the three lookups only when login returns "1". Every request goes through SendMessage, which
 * captures a session ticket from the first non-error response and sends it as a cookie on later
 * calls. Login must therefore run before the lookups, and the lookups send to URL as CheckLogin
 * last left it.
 */
using System;
using Neo.Core;
using Neo.Framework;
using System.Collections;
using System.Xml;
using System.Net.Sockets;
using System.Xml.XPath;
                                 
using cyviRix.JobEngine.Jobs;
using cyviRix.Prm.BusinessObject;
              
using cyviRix.Framework.Context;
using cyviRix.Framework.Interfaces;
              
using cyviRix.Framework.InterfaceEngine.Transmission;
             

namespace cyviRix.Framework.InterfaceEngine
{
    public class AdvancedMDLookUpDataListener : JobBase
    {
        protected IDBContext dbContext;

        protected Hashtable tcpSockets;
        protected static Hashtable tcpListeners;

        /// <summary>
        /// Session token taken from the usercontext element of the first non-error response in
        /// SendMessage. While it is null, requests go out without a cookie; once set, this class
        /// never resets it.
        /// </summary>
        string m_sTicket = null;
        UserInfo m_UserInfo = null;

        string patientPartnerMessageUid;
        string appointmentPartnerMessageUid;

        string userName;
        string password; 
        string appName; 
        string officeCode; 
        /// <summary>
        /// Starts as the Control URL attribute. CheckLogin may replace it with a redirect target,
        /// and the three lookups send to whatever value it holds after login.
        /// </summary>
        string URL;
        string startdetatime;
        public AdvancedMDLookUpDataListener()
        {
        } 

        /// <summary>
        /// sParams is not read; the parameters come from the job schedule's MethodParams. The
        /// context is disposed only after Get_XMLMessage returns, so every SaveChanges in the
        /// lookups runs inside it.
        /// </summary>
        public override void StartJob(JobHistory eo
                        , IDBContext dbCntx
                        , string sParams)
        {
            dbContext = dbCntx;

            using (ObjectContext db = dbCntx.GetObjectContext("Listener", true, null))
            {
                    Get_XMLMessage(db, eo );
            }

        }

        protected void Get_XMLMessage(ObjectContext objectContext
                             , JobHistory jobHistory)
        {
            JobScheduleFactory factJobSchedule = new JobScheduleFactory(objectContext);
            // The schedule row for this run holds the Control XML in MethodParams.
            JobSchedule joSchedule = factJobSchedule.FindUnique("JobScheduleUid = {0}", jobHistory.JobScheduleUid);

            string paramValues = joSchedule.MethodParams;

            int numerrors = 0;
            string sMsg = string.Empty;
            string userID =  string.Empty;
            string deviceID = string.Empty;
            string socketID = string.Empty;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(paramValues);
            // The path is evaluated against the document node, so it selects the root element only
            // when that root is named Control, e.g. <Control UserName='u' Password='p' Appname='a'
            // OfficeCode='o' URL='...' DateTime='...' PatientPartnerMessageUid='...'
            // AppointmentPartnerMessageUid='...'/>.
            XmlNodeList xmlElements = doc.SelectNodes("Control");
            if (xmlElements != null)
            {
                // Each attribute read below must be present; a missing one leaves Attributes[...]
                // null and throws NullReferenceException.
                this.patientPartnerMessageUid = xmlElements[0].Attributes["PatientPartnerMessageUid"].Value;
                this.appointmentPartnerMessageUid = xmlElements[0].Attributes["AppointmentPartnerMessageUid"].Value;

                this.userName = xmlElements[0].Attributes["UserName"].Value;
                this.password = xmlElements[0].Attributes["Password"].Value;
                this.appName = xmlElements[0].Attributes["Appname"].Value;
                this.officeCode = xmlElements[0].Attributes["OfficeCode"].Value;
                this.URL = xmlElements[0].Attributes["URL"].Value;
                this.startdetatime = xmlElements[0].Attributes["DateTime"].Value;
            }

            // sMsg goes in empty and comes back as the success attribute text, or still empty when
            // no Results element was found.
            sMsg = CheckLogin(sMsg);

            // Only the exact text "1" counts as success. Each lookup saves its own changes, so if
            // a later lookup throws, the lists already processed stay saved.
            if (sMsg.Equals("1"))
                {
                    GetProcedureCodeList(objectContext, jobHistory, numerrors);
                    GetDiagnosisCodeList(objectContext, jobHistory, numerrors);
                    GetProcedureModCodeList(objectContext, jobHistory, numerrors);
                }
                else
                {
                    numerrors = 1;
                    jobHistory.JobInfo = "Login failed to connect to the server. Please check the username and password";
                    // numerrors is 1 on this path, so Status is stored as 1 along with the
                    // message.
                    jobHistory.Status = (short)(numerrors > 0 ? 1 : 0);
                    jobHistory.Context.SaveChanges(true);
                }
                                            
         }


        /// <summary>
        /// m_sTicket is still null at this point, so the login is sent without a cookie. A
        /// non-error response here is what sets the ticket inside SendMessage.
        /// </summary>
        private string CheckLogin(string success)
        {
            
            
                XmlElement loginMessage = XmlRpcHelper.CreateMessage("login", "login");
                loginMessage.SetAttribute("username", userName);
                loginMessage.SetAttribute("psw", password);
                loginMessage.SetAttribute("officecode", officeCode);
                loginMessage.SetAttribute("appname", appName);

                string resultMessage = SendMessage(loginMessage, URL);
                // success must hold numeric text before the retry check below. A response without
                // a Results element leaves it empty, and Convert.ToByte("") then throws
                // FormatException.
                XmlDocument document = CheckSuccess(ref success, resultMessage);

                // The detail code sits under the Error element of the response and is compared as
                // plain text.
                XmlNode detailNode = document.SelectSingleNode("//Error/Fault/detail/code");
                string detailCode = null;
                if (detailNode != null)
                    detailCode = detailNode.InnerText;

                // A retry only happens when the login failed (success 0) and the fault detail code
                // matches. The target, kept for the later requests, is the processrequest.asp of
                // usercontext/@webserver from the failed response.
                if (Convert.ToByte(success) == 0 && detailCode == "-2147220476")
                {
                    // redirect to correct server
                    URL = ((XmlElement)document.SelectSingleNode("//usercontext"))
                       .Attributes["webserver"].Value + "/xmlrpc/processrequest.asp";
                    // The same login element is sent again. success changes only if this response
                    // contains a Results element; otherwise it keeps the first attempt's value.
                    resultMessage = SendMessage(loginMessage, URL);
                    document = CheckSuccess(ref success, resultMessage);
                }
            Console.WriteLine("Advanced MD: ************************************ ");
            // The password is masked in the log line; the other credentials are printed as they
            // are.
            Console.WriteLine("Login: " + success + "; UN: " + userName + "; Pass: ********; Office Code: " + officeCode + "; App Name: " + appName + ";");
            return success;

        }



        /// <summary>
        /// Parses the response and reads success from the first Results element anywhere in it. The
        /// parsed document is returned so CheckLogin can look for fault details without parsing
        /// again. Malformed response text throws XmlException.
        /// </summary>
        private static XmlDocument CheckSuccess(ref string success,
                    string loginMessage)
        {
            XmlDocument loginResult = new XmlDocument();
            loginResult.LoadXml(loginMessage);
            XmlNode results = loginResult.SelectSingleNode("//Results");
            if (results != null)
            {
                success = results.Attributes["success"].Value;
            }
            return loginResult;
        }


        /// <summary>
        /// Requests the whole procedure list (exactmatch -1, empty code and page) and matches each
        /// entry on Code. Example: &lt;proccode id='7' code='A1' name='X'/&gt; updates ExternalID
        /// and both descriptions on the first row with Code A1; otherwise it creates a row with
        /// Code A1.
        /// </summary>
        private void GetProcedureCodeList(ObjectContext objectContext
                , JobHistory jobHistory, int numerrors)
        {
            
            // msgtime uses DateTime.Now in the current culture's default format.
            string ProcCodeListString = "<ppmdmsg action='lookupproccode' class='api' msgtime='" + DateTime.Now.ToString() + "' exactmatch='-1' code='' page='' />";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ProcCodeListString);

            string ProcCodeListResultMessage = SendMessage(doc.DocumentElement, URL);

            XmlDocument ProcCodeListDoc = new XmlDocument();
            ProcCodeListDoc.LoadXml(ProcCodeListResultMessage);

            XmlNode ProcCodeListNode = ProcCodeListDoc.SelectSingleNode("//proccodelist");
            // If the response has no proccodelist element, ProcCodeListNode is null and this call
            // throws.
            XmlNodeList ProcCodeList = ProcCodeListNode.SelectNodes("proccode");

            string id = String.Empty;
            string code = String.Empty;
            string name = String.Empty;

                foreach (XmlNode pCode in ProcCodeList)
            {

                    id = pCode.Attributes["id"].Value;
                    code = pCode.Attributes["code"].Value;
                    name = pCode.Attributes["name"].Value;

                    ListProcedureFactory fctListProdecure = new ListProcedureFactory(objectContext);
                    // When several rows share a code, only the first one found is updated.
                    ListProcedure lP = fctListProdecure.FindFirst("Code = {0}", code);
                    if(lP != null)
                    {
                        lP.ExternalID = id;
                        lP.ShortDescription = name;
                        lP.LongDescription = name;

                    }
                    else
                    {
                        lP = fctListProdecure.CreateObject();
                        lP.ExternalID = id;
                        lP.Code = code;
                        // The fixed procedure code type is set only on new rows; existing rows
                        // keep their type.
                        lP.ProcedureCodeTypeUid = new Guid("00000000-0000-0000-0000-000000000001");
                        lP.ShortDescription = name;
                        lP.LongDescription = name;
                    }
                    
                }

                // One save after the loop commits all upserts from this list together. numerrors
                // is passed by value and is 0 whenever this method runs, so Status becomes 0.
                objectContext.SaveChanges(true);
                jobHistory.Status = (short)(numerrors > 0 ? 1 : 0);
                jobHistory.Context.SaveChanges(true);

        }


        /// <summary>
        /// Works like GetProcedureCodeList, but matches on DiagnosisCode9 and sets no code type.
        /// </summary>
        private void GetDiagnosisCodeList(ObjectContext objectContext
                , JobHistory jobHistory, int numerrors)
        {

            string DiagCodeListString = "<ppmdmsg action='lookupdiagcode' class='api' msgtime='" + DateTime.Now.ToString() + "' exactmatch='-1' code='' page='' />";


            XmlDocument doc = new XmlDocument();
            doc.LoadXml(DiagCodeListString);

            string DiagCodeListResultMessage = SendMessage(doc.DocumentElement, URL);

            XmlDocument DiagCodeListDoc = new XmlDocument();
            DiagCodeListDoc.LoadXml(DiagCodeListResultMessage);

            XmlNode DiagCodeListNode = DiagCodeListDoc.SelectSingleNode("//diagcodelist");
            XmlNodeList DiagCodeList = DiagCodeListNode.SelectNodes("diagcode");

            string id = String.Empty;
            string code = String.Empty;
            string name = String.Empty;

                foreach (XmlNode pCode in DiagCodeList)
            {

                    id = pCode.Attributes["id"].Value;
                    code = pCode.Attributes["code"].Value;
                    name = pCode.Attributes["name"].Value;

                    ListDiagnosisFactory fctListDiagnosisCode = new ListDiagnosisFactory(objectContext);
                    // The match is on DiagnosisCode9 only, so the list's code goes into that
                    // column for both updates and inserts.
                    ListDiagnosis lP = fctListDiagnosisCode.FindFirst("DiagnosisCode9 = {0}", code);

                    if (lP != null)
                    {
                        lP.ExternalID = id;
                        lP.ShortDescription = name;
                        lP.LongDescription = name;

                    }
                    else
                    {
                        lP = fctListDiagnosisCode.CreateObject();
                        lP.ExternalID = id;
                        lP.DiagnosisCode9 = code;
                        lP.ShortDescription = name;
                        lP.LongDescription = name;
                    }

                }

                objectContext.SaveChanges(true);
                jobHistory.Status = (short)(numerrors > 0 ? 1 : 0);
                jobHistory.Context.SaveChanges(true);

        }


        /// <summary>
        /// Works like the other lookups and matches on Modifier. Unlike them, it also overwrites
        /// ANSICode and the code type on existing rows.
        /// </summary>
        private void GetProcedureModCodeList(ObjectContext objectContext
                , JobHistory jobHistory, int numerrors)
        {

            string ModCodeListString = "<ppmdmsg action='lookupmodcode' class='api' msgtime='" + DateTime.Now.ToString() + "' exactmatch='-1' code='' page='' />";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ModCodeListString);

            string ModCodeListResultMessage = SendMessage(doc.DocumentElement, URL);

            XmlDocument ModCodeListDoc = new XmlDocument();
            ModCodeListDoc.LoadXml(ModCodeListResultMessage);

            XmlNode ModCodeListNode = ModCodeListDoc.SelectSingleNode("//modcodelist");
            XmlNodeList ModCodeList = ModCodeListNode.SelectNodes("modcode");

            string id = String.Empty;
            string code = String.Empty;
            string name = String.Empty;

                foreach (XmlNode pCode in ModCodeList)
            {

                    id = pCode.Attributes["id"].Value;
                    code = pCode.Attributes["code"].Value;
                    name = pCode.Attributes["name"].Value;

                    ListProcedureModifierFactory fctListProceduremodifier = new ListProcedureModifierFactory(objectContext);
                    ListProcedureModifier lP = fctListProceduremodifier.FindFirst("Modifier = {0}", code);

                    if (lP != null)
                    {
                        lP.ExternalID = id;
                        // ANSICode is set to the same code text that Modifier was matched on.
                        lP.ANSICode = code;
                        lP.ProcedureCodeTypeUid = new Guid("00000000-0000-0000-0000-000000000001");
                        lP.ShortDescription = name;
                        lP.LongDescription = name;

                    }
                    else
                    {
                        lP = fctListProceduremodifier.CreateObject();
                        lP.ExternalID = id;
                        lP.Modifier = code;
                        lP.ANSICode = code;
                        lP.ProcedureCodeTypeUid = new Guid("00000000-0000-0000-0000-000000000001");
                        lP.ShortDescription = name;
                        lP.LongDescription = name;
                    }
                }

                objectContext.SaveChanges(true);
                jobHistory.Status = (short)(numerrors > 0 ? 1 : 0);
                jobHistory.Context.SaveChanges(true);
        }

        /// <summary>
        /// Returns the raw response text; callers parse it themselves. The processed document is
        /// used here only to check for a client error and to take the ticket.
        /// </summary>
        private string SendMessage(XmlElement message, string url)
        {
            XmlDocument resultMessage;
            string rm;
            if (m_sTicket == null)
                rm = XmlHttp.Send(message.OuterXml, url, null);
            else
                rm = XmlHttp.Send(message.OuterXml, url,
                   XmlRpcHelper.CreateCookie("token", m_sTicket));
            resultMessage = XmlRpcHelper.ProcessResponse(rm);
            if (!XmlRpcHelper.IsClientError(resultMessage.DocumentElement) &&
               m_sTicket == null)
            {
                // A non-error response must contain usercontext; without it uc is null and the
                // next line throws.
                XmlElement uc = (XmlElement)resultMessage
                   .SelectSingleNode("//usercontext");
                m_UserInfo = new UserInfo(uc);
                m_sTicket = uc.InnerText;
            }
            return rm;
        }


        /// <summary>
        /// Does nothing with its arguments and returns null; the job's work runs through StartJob.
        /// </summary>
        public object Start(DBContext dbContext, params object[] parameters)
        {
            return null;
        }

        public bool Secured
        {
            get { return true; }
        }
    }

}
