/*
 * Runs as a scheduled job that pulls changed patients and visits from a remote XML-RPC service and
 * stores each one as an unprocessed HL7 message. StartJob opens an object context and hands
 * control to Get_XMLMessage, which reads connection settings from the schedule's Control XML,
 * finds the two partner messages, logs in, then runs the patient pass and the appointment pass in
 * that order. SendMessage keeps the session token from the first successful response and sends it
 * as a cookie on every later call, so login must come first. Each pass keeps its own watermark as
 * text in its partner message's Notes: it reads the watermark at the start and replaces it with
 * the service's servertime at the end. Returned XML is reshaped and run through an XSLT file
 * before it is saved.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Xsl;
using Neo.Core;
using Neo.Ext.log4net;
using cyviRix.JobEngine.Jobs;
using Neo.Framework;
using cyviRix.Framework.InterfaceEngine.Transmission;
using cyviRix.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.Interfaces;


namespace cyviRix.Framework.InterfaceEngine
{
    public class AdvancedMDListener : JobBase
    {
        protected IDBContext dbContext;
        protected Hashtable tcpSockets;
        protected static Hashtable tcpListeners;
        /// <summary>
        /// Session token: null until SendMessage sees its first response that is not a client
        /// error. After that it is never replaced, and every later request sends it as the "token"
        /// cookie.
        /// </summary>
        private string m_sTicket;
        /// <summary>
        /// Built from the same usercontext element as the token, at the same moment.
        /// </summary>
        private UserInfo m_UserInfo;
        /// <summary>
        /// Get_XMLMessage fills this field and the settings below from attributes of the Control
        /// element. An empty partner-message id skips that pass.
        /// </summary>
        private string patientPartnerMessageUid;
        private string appointmentPartnerMessageUid;
        private string userName;
        private string password;
        private string appName;
        private string officeCode;
        /// <summary>
        /// Starts as the configured endpoint. CheckLogin may replace it with the redirected server,
        /// and every later request uses the field.
        /// </summary>
        private string URL;
        /// <summary>
        /// Starting watermark for both passes, used only while a partner message's Notes is still
        /// null.
        /// </summary>
        private string startdetatime;
        /// <summary>
        /// Visits that start earlier than this value are skipped, whatever the watermark is.
        /// </summary>
        private string appointmentCutoffdate;
        /// <summary>
        /// Set at the start of each pass from Notes or from the configured start. It is then
        /// written into the request's datechanged attribute.
        /// </summary>
        private DateTime patientlastcalldatetime;
        private DateTime appointmentlastcalldatetime;
        public AdvancedMDListener()
        {
        }


        /// <summary>
        /// Job entry point. The settings come from the schedule's MethodParams rather than from
        /// sParams, and every save happens inside this using block, before the context is disposed.
        /// </summary>
        public override void StartJob(JobHistory eo, IDBContext dbCntx, string sParams)
        {
            dbContext = dbCntx;
            using (ObjectContext cntx = dbCntx.GetObjectContext("Listener", true, null))
            {
                Get_XMLMessage(cntx, eo);
            }
        }

        protected void Get_XMLMessage(ObjectContext objectContext, JobHistory jobHistory)
        {
            // The schedule is found through the history's JobScheduleUid, so the settings are read
            // fresh on each run.
            JobSchedule JobSchedule = new JobScheduleFactory(objectContext).FindUnique("JobScheduleUid = {0}", jobHistory.JobScheduleUid);
            string strParams = JobSchedule.MethodParams;
            int iNumErrors = 0;
            string success = string.Empty;
            string sSuccess = string.Empty;
            XmlDocument returnedXmlDoc = new XmlDocument();
            // MethodParams must be well-formed XML, or LoadXml throws before any request is sent.
            returnedXmlDoc.LoadXml(strParams);
            HL7PartnerMessage hl7partnermessagePatient = null;
            HL7PartnerMessage hl7partnermessageAppointment = null;
            // Relative to the document node, this selects the root element only when that element
            // is named Control. Every attribute below is read through .Value, so each one has to
            // be present.
            XmlNodeList controlNodes = returnedXmlDoc.SelectNodes("Control");
            if (controlNodes != null)
            {
                patientPartnerMessageUid = controlNodes[0].Attributes["PatientPartnerMessageUid"].Value;
                appointmentPartnerMessageUid = controlNodes[0].Attributes["AppointmentPartnerMessageUid"].Value;
                userName = controlNodes[0].Attributes["UserName"].Value;
                password = controlNodes[0].Attributes["Password"].Value;
                appName = controlNodes[0].Attributes["Appname"].Value;
                officeCode = controlNodes[0].Attributes["OfficeCode"].Value;
                URL = controlNodes[0].Attributes["URL"].Value;
                startdetatime = controlNodes[0].Attributes["DateTime"].Value;
                appointmentCutoffdate = controlNodes[0].Attributes["CutoffDate"].Value;
            }
            // new Guid throws if the configured text is not a valid GUID. An empty value leaves
            // the partner message null, and that pass does not run.
            if (!string.IsNullOrEmpty(patientPartnerMessageUid))
            {
                hl7partnermessagePatient = new HL7PartnerMessageFactory(objectContext).FindObject(new Guid(patientPartnerMessageUid));
            }
            if (!string.IsNullOrEmpty(appointmentPartnerMessageUid))
            {
                hl7partnermessageAppointment = new HL7PartnerMessageFactory(objectContext).FindObject(new Guid(appointmentPartnerMessageUid));
            }
            // success starts empty, and CheckLogin overwrites it with the response's success
            // attribute. Only the exact string "1" lets the passes run.
            success = CheckLogin(success);
            if (success.Equals("1"))
            {
                // Both passes share the token and URL set during login. The patient pass runs
                // first.
                if (hl7partnermessagePatient != null)
                {
                    GetPatientList(objectContext, jobHistory, iNumErrors, hl7partnermessagePatient);
                }
                if (hl7partnermessageAppointment != null)
                {
                    GetAppointmentList(objectContext, jobHistory, iNumErrors, hl7partnermessageAppointment);
                }
            }
            else
            {
                // On a failed login no pass runs. The history is marked with status 1 and the
                // message is saved directly through the history's own context.
                iNumErrors = 1;
                jobHistory.JobInfo = "Login failed to connect to the server. Please check the username and password";
                jobHistory.Status = iNumErrors > 0 ? (short)1 : (short)0;
                jobHistory.Context.SaveChanges(true, 30, null, null);
            }
        }

        /// <summary>
        /// Sends the login request and returns the success flag. Because it goes through
        /// SendMessage, a successful login response is also what stores the session token used by
        /// every later call.
        /// </summary>
        private string CheckLogin(string success)
        {
            XmlElement loginElement = XmlRpcHelper.CreateMessage("login", "login");
            loginElement.SetAttribute("username", userName);
            loginElement.SetAttribute("psw", password);
            loginElement.SetAttribute("officecode", officeCode);
            loginElement.SetAttribute("appname", appName);
            string sResult = SendMessage(loginElement, URL);
            // CheckSuccess changes success only when a Results node exists, and it returns the
            // parsed document so that the fault code and usercontext can be read here.
            XmlDocument loginResponse = CheckSuccess(ref success, sResult);
            XmlNode xmlNode = loginResponse.SelectSingleNode("//Error/Fault/detail/code");
            string code = null;
            if (xmlNode != null)
            {
                code = xmlNode.InnerText;
            }
            // When the first login fails with this fault code, the response still carries a
            // usercontext whose webserver attribute names the server to use. The same login
            // element is re-sent to that server's processrequest.asp, which the later requests use.
            if (Convert.ToByte(success) == 0 && code == "-2147220476")
            {
                URL = loginResponse.SelectSingleNode("//usercontext").Attributes["webserver"].Value + "/xmlrpc/processrequest.asp";
                sResult = SendMessage(loginElement, URL);
                loginResponse = CheckSuccess(ref success, sResult);
            }
            Console.WriteLine("Advanced MD: ************************************ ");
            // The password is replaced by asterisks in the console output, while the other
            // credentials are printed as given.
            Console.WriteLine("Login: {0}; UN: {1}; Pass: {2}; Office Code: {3}; App Name: {4};", success, userName, "********", officeCode, appName);
            return success;
        }

        private static XmlDocument CheckSuccess(ref string success, string loginMessage)
        {
            XmlDocument resultDoc = new XmlDocument();
            resultDoc.LoadXml(loginMessage);
            XmlNode xmlNode = resultDoc.SelectSingleNode("//Results");
            if (xmlNode != null)
            {
                success = xmlNode.Attributes["success"].Value;
            }
            return resultDoc;
        }

        /// <summary>
        /// Requests the visits changed since the stored watermark. Each visit on a mapped calendar
        /// that starts at or after the cutoff is converted with SIUXML.xslt and saved, and then the
        /// watermark moves to the service's servertime.
        /// </summary>
        private void GetAppointmentList(ObjectContext objectContext, JobHistory jobHistory, int numerrors, HL7PartnerMessage hl7partnermessage)
        {

            if (hl7partnermessage.Notes == null)
                appointmentlastcalldatetime = Convert.ToDateTime(startdetatime);
            else
                appointmentlastcalldatetime = Convert.ToDateTime(hl7partnermessage.Notes);
            // The watermark is written with the current culture's DateTime.ToString and read back
            // with Convert.ToDateTime, so both steps depend on the same culture settings. The
            // child elements name the attributes that are read back from each visit below.
            string a = "<" + "ppmdmsg action='getupdatedvisits' class='api' msgtime='" + DateTime.Now.ToString() + "' datechanged='" + appointmentlastcalldatetime.ToString() + "'>"
                + "<visit date='VisitDate' duration='Duration' color='Color' appointmenttype='AppointmentType' visitstartdatetime='VisitStartDateTime' columnheading='ColumnHeading' profilecode='ProfileCode' providername='ProviderName' comments='Comments' apptstatus='ApptStatus' facilitycode='FacilityCode' facilityname='FacilityName' />"
                + "<patient name='Name' ssn='SSN' changedat='ChangedAt' createdat='CreatedAt' provider='Provider'/>"
                + "<insurance carname='CarName' carcode='CarCode' carcity='CarCity' changedat='ChangedAt' createdat='CreatedAt' />"
                + "</ppmdmsg>";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(a);
            string result = SendMessage(doc.DocumentElement, URL);
            XmlDocument resultDoc = new XmlDocument();
            resultDoc.LoadXml(result);

            XmlNode xmlNode = resultDoc.SelectSingleNode("//visitlist");
            XmlNode serverTime = resultDoc.SelectSingleNode("//PPMDResults/Results");
            string newApptlastcalldatetime = string.Empty;
            if (serverTime != null)
            {
                newApptlastcalldatetime = serverTime.Attributes["servertime"].Value;
                // The watermark is advanced to the service's own clock rather than the local one,
                // so the next run asks from the time the service last answered. It is set after
                // every visit has been processed.
            }
            XmlNodeList xmlNodes = xmlNode.SelectNodes("visit");

            string modMessage = string.Empty;
            foreach (XmlNode appointment in xmlNodes)
            {
                HL7IdMap hl7idmap = null;
                // The visit's columnheading has to match an ExternalId in a Calendar id map for
                // this partner. Visits without a match are only written to the console.
                hl7idmap = new HL7IdMapFactory(objectContext).FindFirst("HL7PartnerUid = {0} AND ExternalId = {1} AND MapType='Calendar'", hl7partnermessage.HL7PartnerUid, appointment.Attributes["columnheading"].Value);
                if (hl7idmap != null)
                {
                    // A visit with an empty start time, or one that starts before the cutoff, is
                    // dropped without a message.
                    if (!string.IsNullOrEmpty(appointment.Attributes["visitstartdatetime"].Value))
                    {
                        if (Convert.ToDateTime(appointmentCutoffdate) <= Convert.ToDateTime(appointment.Attributes["visitstartdatetime"].Value))
                        {
                            // date is overwritten with the end time, which is the start plus
                            // duration minutes. For example, a start at 09:00 with duration 30
                            // gives 09:30 in yyyyMMddHHmmss form. This has to happen before the
                            // next line, because DateTime.Parse cannot read the compact form that
                            // line writes.
                            appointment.Attributes["date"].Value = DateTime.Parse(appointment.Attributes["visitstartdatetime"].Value).AddMinutes(Convert.ToDouble(appointment.Attributes["duration"].Value)).ToString("yyyyMMddHHmmss");
                            appointment.Attributes["visitstartdatetime"].Value = DateTime.Parse(appointment.Attributes["visitstartdatetime"].Value).ToString("yyyyMMddHHmmss");

                            HL7Message hl7message = new HL7MessageFactory(objectContext).CreateObject();
                            // The XSLT runs on the single visit element after its times were
                            // rewritten, and RawMessage stores that same rewritten element.
                            string modMessage1 = generateXMLfromAMD(appointment.OuterXml, "SIUXML.xslt");
                            // StringWriter output carries a UTF-16 XML declaration, which is
                            // removed here. The match is exact text, including the trailing CRLF.
                            hl7message.XmlMessage = modMessage1.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n", "");
                            hl7message.RawMessage = appointment.OuterXml;
                            hl7message.Status = HL7MessageStatus.Unprocessed;
                            hl7message.HL7PartnerMessage = hl7partnermessage;
                            // Each visit is saved on its own, so visits already stored stay saved
                            // if a later one throws.
                            objectContext.SaveChanges(true, 30, null, null);
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Invalid ColumnHeading(CalendarID):'" + appointment.Attributes["columnheading"].Value + "' and Appointment XML Message: " + appointment.OuterXml);
                }
            }
            if (serverTime != null)
            {
                hl7partnermessage.Notes = newApptlastcalldatetime;
                objectContext.SaveChanges(true, 30, null, null);
            }
            // numerrors is a copy passed by value, so the status reflects the value the caller
            // passed in.
            jobHistory.Status = numerrors > 0 ? (short)1 : (short)0;
            jobHistory.Context.SaveChanges(true, 30, null, null);
        }

        /// <summary>
        /// Works in two steps. getupdatedpatients lists the patients changed since the watermark,
        /// and getdemographic then fetches each patient's full record, including the responsible
        /// party, insurance plans and carriers. That record is reshaped, converted with ADTXML.xslt
        /// and saved.
        /// </summary>
        private void GetPatientList(ObjectContext objectContext, JobHistory jobHistory, int numerrors, HL7PartnerMessage hl7partnermessage)
        {

            if (hl7partnermessage.Notes == null)
                patientlastcalldatetime = Convert.ToDateTime(startdetatime);
            else
                patientlastcalldatetime = Convert.ToDateTime(hl7partnermessage.Notes);
            string a = "<" + "ppmdmsg action='getupdatedpatients' class='api' msgtime= '" + DateTime.Now.ToString() + "' datechanged= '" + patientlastcalldatetime.ToString() + "'>"
                + "<patient name='Name' lastname='lastname' firstname='firstname' ssn='SSN' changedat='ChangedAt' createdat='CreatedAt' />"
                + "<insurance carname='CarName' carcode='CarCode' carcity='CarCity' changedat='ChangedAt' createdat='CreatedAt' effectivestartdate='EffectiveStartDate' effectiveenddate='EffectiveEndDate' caraddress1='CarAddress1' caraddress2='CarAddress2' carzipcode='CarZipCode' carstate='CarState' carcontactname='CarContactName' subrelationship='SubRelationship' sublastname='SubLastName' subfirstname='SubFirstName' submiddlename='SubMiddleName' subaddress1='SubAddress1' subaddress2='SubAddress2' subzipcode='SubZipCode' subcity='SubCity' substate='SubState' subemployer='SubEmployer' subdob='SubDOB' subgender='SubGender' subssn='SubSSN' groupnumber='GroupNumber'/>"
                + "</ppmdmsg>";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(a);
            string result = SendMessage(doc.DocumentElement, URL);
            XmlDocument resultDoc = new XmlDocument();
            resultDoc.LoadXml(result);

            XmlNode xmlNode = resultDoc.SelectSingleNode("//patientlist");
            XmlNode serverTime = resultDoc.SelectSingleNode("//PPMDResults/Results");
            string newPatientlastcalldatetime = string.Empty;
            if (serverTime != null)
            {
                newPatientlastcalldatetime = serverTime.Attributes["servertime"].Value;
                // The watermark is set after every patient has been processed, and only when none
                // failed, so a failed patient is listed again by the next run.
            }
            XmlNodeList xmlNode1 = xmlNode.SelectNodes("patient");

            string id = string.Empty;
            string lastname = string.Empty;
            string firstname = string.Empty;
            // Counts the patients attempted, including the ones that fail, and is printed after
            // the loop.
            int PatientNumberArry = 0;
            foreach (XmlNode patient in xmlNode1)
            {
                // Reset for each patient so that one without a lastname attribute does not carry
                // over the previous patient's names.
                lastname = string.Empty;
                firstname = string.Empty;
                try
                {
                    PatientNumberArry++;
                    #region
                    id = patient.Attributes["id"].Value;
                    if (patient.Attributes["lastname"] != null)
                    {
                        lastname = patient.Attributes["lastname"].Value;
                        // Apostrophes are removed because the names are placed inside
                        // single-quoted attributes of the request built below, where a stray
                        // apostrophe would make LoadXml fail.
                        lastname = lastname.Replace("'", "");
                        // firstname is read only when lastname exists, and it is expected to be
                        // present alongside it.
                        firstname = patient.Attributes["firstname"].Value;
                        firstname = firstname.Replace("'", "");
                    }
                    #endregion
                    // A patient with an empty id is skipped without being counted as an error.
                    if (!string.IsNullOrEmpty(id))
                    {
                        string aa = string.Empty;
                        // When both names are empty, the demographic request carries the patient
                        // id alone.
                        if (string.IsNullOrEmpty(lastname) && string.IsNullOrEmpty(firstname))
                        {
                            aa = "<ppmdmsg action='getdemographic' class='demographics' msgtime='5/18/2010 7:01:55 PM' patientid='" + id + "'/>";
                        }
                        else
                        {
                            aa = "<ppmdmsg action='getdemographic' class='demographics' msgtime='5/18/2010 7:01:55 PM' patientid='" + id + "' lastname='" + lastname + "' firstname='" + firstname + "'/>";
                        }
                        if (!string.IsNullOrEmpty(aa))
                        {
                            XmlDocument doc1 = new XmlDocument();
                            doc1.LoadXml(aa);
                            string insurancelist = SendMessage(doc1.DocumentElement, URL);
                            if (!string.IsNullOrEmpty(insurancelist))
                            {
                                XmlDocument InsuranceIndoc = new XmlDocument();
                                InsuranceIndoc.LoadXml(insurancelist);
                                XmlNode pl = InsuranceIndoc.SelectSingleNode("//Results/patientlist/patient");
                                string insorderarray = pl.Attributes["insorder"].Value;
                                string[] resultsTrans = null;
                                // insorder is a comma-separated list of plan sequence values.
                                // Plans whose sequence is not in the list are removed. For
                                // example, insorder "1,2" with plans of sequence 1, 2 and 3
                                // removes plan 3. There is no trimming, so " 2" would not match
                                // "2".
                                resultsTrans = insorderarray.Split(',');

                                XmlNode insplanlist_removenode = InsuranceIndoc.SelectSingleNode("//Results/patientlist/patient/insplanlist");
                                XmlNodeList insplanlist_removenodeList = InsuranceIndoc.SelectNodes("//Results/patientlist/patient/insplanlist/insplan");
                                // The selected plans are first copied into a fixed list, so the
                                // removal loop does not run over the node list it is changing.
                                ArrayList insplanlist_removenodeItems = new ArrayList();
                                foreach (XmlNode insplanNode in insplanlist_removenodeList)
                                    insplanlist_removenodeItems.Add(insplanNode);
                                foreach (XmlNode insplanlist_removenodeListItems in insplanlist_removenodeItems)
                                {
                                    if (System.Array.IndexOf(resultsTrans, insplanlist_removenodeListItems.Attributes["sequence"].Value) < 0)
                                        insplanlist_removenode.RemoveChild(insplanlist_removenodeListItems);
                                }
                                // A 10-character date is parsed and written as yyyyMMdd followed
                                // by six zeros for the time. Values of any other length pass
                                // through unchanged.
                                if (!string.IsNullOrEmpty(pl.Attributes["dob"].Value))
                                {
                                    if (pl.Attributes["dob"].Value.Length == 10)
                                        pl.Attributes["dob"].Value = DateTime.Parse(pl.Attributes["dob"].Value).ToString("yyyyMMdd000000");
                                }
                                if (!string.IsNullOrEmpty(pl.Attributes["name"].Value))
                                {
                                    // Name casing is normalized by ToUpperFirstLetter, for example
                                    // "SMITH,JOHN" becomes "Smith,John".
                                    pl.Attributes["name"].Value = ToUpperFirstLetter(pl.Attributes["name"].Value.ToString());
                                }
                                if (!string.IsNullOrEmpty(pl.Attributes["id"].Value))
                                {
                                    // Replace removes every "pat" in the value, not only a leading
                                    // one. For example, "pat123" becomes "123".
                                    pl.Attributes["id"].Value = pl.Attributes["id"].Value.Replace("pat", "");
                                }
                                if (!string.IsNullOrEmpty(pl.Attributes["respparty"].Value))
                                {
                                    // The "resp" prefix is removed from the patient's respparty,
                                    // the responsible party's id and each plan's subscriber alike,
                                    // so these references still match each other after the
                                    // rewrite.
                                    pl.Attributes["respparty"].Value = pl.Attributes["respparty"].Value.Replace("resp", "");
                                }
                                // The document must contain a responsible party. Its dob gets the
                                // same 10-character rewrite as the patient's.
                                XmlNode rpl = InsuranceIndoc.SelectSingleNode("//Results/resppartylist/respparty");
                                if (!string.IsNullOrEmpty(rpl.Attributes["dob"].Value))
                                {
                                    if (rpl.Attributes["dob"].Value.Length == 10)
                                        rpl.Attributes["dob"].Value = DateTime.Parse(rpl.Attributes["dob"].Value).ToString("yyyyMMdd000000");
                                }
                                if (!string.IsNullOrEmpty(rpl.Attributes["id"].Value))
                                {
                                    rpl.Attributes["id"].Value = rpl.Attributes["id"].Value.Replace("resp", "");
                                }
                                XmlNodeList ilpl = InsuranceIndoc.SelectNodes("//Results/patientlist/patient/insplanlist/insplan");
                                foreach (XmlNode xn in ilpl)
                                {
                                    if (!string.IsNullOrEmpty(xn.Attributes["id"].Value))
                                    {
                                        xn.Attributes["id"].Value = xn.Attributes["id"].Value.Replace("ins", "");
                                    }
                                    if (!string.IsNullOrEmpty(xn.Attributes["carrier"].Value))
                                    {
                                        // The carrier reference on each plan and the carrier ids
                                        // in carrierlist both lose "car", so the plans still point
                                        // at their carriers.
                                        xn.Attributes["carrier"].Value = xn.Attributes["carrier"].Value.Replace("car", "");
                                    }
                                    if (!string.IsNullOrEmpty(xn.Attributes["begindate"].Value))
                                    {
                                        if (xn.Attributes["begindate"].Value.Length == 10)
                                            xn.Attributes["begindate"].Value = DateTime.Parse(xn.Attributes["begindate"].Value).ToString("yyyyMMdd");
                                    }
                                    if (!string.IsNullOrEmpty(xn.Attributes["enddate"].Value))
                                    {
                                        if (xn.Attributes["enddate"].Value.Length == 10)
                                            xn.Attributes["enddate"].Value = DateTime.Parse(xn.Attributes["enddate"].Value).ToString("yyyyMMdd");
                                    }
                                    if (!string.IsNullOrEmpty(xn.Attributes["subscriber"].Value))
                                    {
                                        xn.Attributes["subscriber"].Value = xn.Attributes["subscriber"].Value.Replace("resp", "");
                                    }
                                }
                                XmlNodeList cl = InsuranceIndoc.SelectNodes("//Results/carrierlist/carrier");
                                foreach (XmlNode xn in cl)
                                {
                                    if (!string.IsNullOrEmpty(xn.Attributes["id"].Value))
                                    {
                                        xn.Attributes["id"].Value = xn.Attributes["id"].Value.Replace("car", "");
                                    }
                                }

                                HL7Message hl7message = new HL7MessageFactory(objectContext).CreateObject();
                                // RawMessage stores the document after all the rewrites above, not
                                // the response as it was received.
                                hl7message.RawMessage = InsuranceIndoc.InnerXml;
                                string modMessage1 = generateXMLfromAMD(InsuranceIndoc.InnerXml, "ADTXML.xslt");
                                hl7message.XmlMessage = modMessage1.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n", "");
                                hl7message.Status = HL7MessageStatus.Unprocessed;
                                hl7message.HL7PartnerMessage = hl7partnermessage;
                                // Saved per patient, so patients already stored stay saved when a
                                // later one fails.
                                objectContext.SaveChanges(true, 30, null, null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged and counted, and the loop moves on to the next patient.
                    // The watermark then stays where it was, and the run is marked failed.
                    numerrors++;
                    Console.WriteLine("Failure" + ex.Message);
                }
            }

            Console.WriteLine("$$$$$$$$$$$$$$$$$$$$$$$$$ Count  = " + PatientNumberArry.ToString());
            if (serverTime != null && numerrors == 0)
            {
                hl7partnermessage.Notes = newPatientlastcalldatetime;
                objectContext.SaveChanges(true, 30, null, null);
            }
            jobHistory.Status = numerrors > 0 ? (short)1 : (short)0;
            jobHistory.Context.SaveChanges(true, 30, null, null);


        }

        /// <summary>
        /// Parses the given XML, loads the named stylesheet into a new XslCompiledTransform on
        /// every call, and returns the transformed text. Because the output goes to a StringWriter,
        /// the declaration it contains says utf-16, which is the declaration the callers strip.
        /// </summary>
        private string generateXMLfromAMD(string returnXML, string XSLTFile)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(returnXML);
            XslCompiledTransform transformation = new XslCompiledTransform();
            transformation.Load(XSLTFile);
            StringWriter results = new StringWriter();
            transformation.Transform(document, null, results);
            return results.ToString();
        }

        /// <summary>
        /// Sends the element's outer XML to the URL, adding the token cookie once a ticket exists.
        /// It returns the raw response text, so callers parse the response again themselves.
        /// </summary>
        private string SendMessage(XmlElement message, string url)
        {
            XmlDocument responseDoc;
            string result;
            if (m_sTicket == null)
            {
                result = XmlHttp.Send(message.OuterXml, url, null);
            }
            else
            {
                result = XmlHttp.Send(message.OuterXml, url, XmlRpcHelper.CreateCookie("token", m_sTicket));
            }
            responseDoc = XmlRpcHelper.ProcessResponse(result);
            // The token is captured only from the first response that is not a client error. A
            // usercontext element must be present in that response, and its inner text becomes the
            // ticket.
            if ((!XmlRpcHelper.IsClientError(responseDoc.DocumentElement)) && (m_sTicket == null))
            {
                XmlElement userInfo = (XmlElement)responseDoc.SelectSingleNode("//usercontext");
                m_UserInfo = new UserInfo(userInfo);
                m_sTicket = userInfo.InnerText;
            }
            return result;
        }

        /// <summary>
        /// Lowercases the whole string and splits it on commas. When the first two parts are both
        /// non-empty, it capitalizes the first character of each and returns only those two parts
        /// joined by a comma, so "A,B,C" gives "A,B". "SMITH, JOHN" gives "Smith, john", because
        /// the second part begins with a space. Otherwise it returns the lowercased input, so "DOE"
        /// gives "doe". Empty or null input gives an empty string.
        /// </summary>
        public string ToUpperFirstLetter(string source)
        {
            if (string.IsNullOrEmpty(source)) return string.Empty;
            string[] str1 = null;
            source = source.ToLower();
            str1 = source.Split(',');
            if (str1.Length >= 2 && str1[0].Length > 0 && str1[1].Length > 0)
            {
                char[] letters = str1[0].ToCharArray();
                letters[0] = char.ToUpper(letters[0]);
                str1[0] = new string(letters);

                char[] letters1 = str1[1].ToCharArray();
                letters1[0] = char.ToUpper(letters1[0]);
                str1[1] = new string(letters1);
                return str1[0] + "," + str1[1];
            }
            return source;
        }

        #region IJob Members

        /// <summary>
        /// Ignores its arguments and returns null. The job's work runs through StartJob instead.
        /// </summary>
        public object Start(cyviRix.Framework.Context.DBContext dbContext, params object[] parameters)
        {
            return null;
        }

        /// <summary>
        /// Always reports true.
        /// </summary>
        public bool Secured
        {
            get { return true; }
        }

        #endregion
    }
}
