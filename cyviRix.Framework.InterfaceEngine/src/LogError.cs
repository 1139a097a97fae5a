/*
 * Holds the interface engine's error handling: static log4net helpers that prefix a local
 * timestamp, a helper that marks a stored HL7 message as successful, and recording of failures
 * into the HL7MessageError table. Each LogError instance fills a table that maps integer error
 * codes to message templates. LogErrorMessage discards pending changes on the exception's context,
 * formats the exception's missingField into the template for its code, writes or overwrites the
 * message's error row, flags the message as Error and saves. HL7InterfaceException carries the
 * code, text, message type, context and message uid that LogErrorMessage reads. validateDate
 * checks the day, month and leap-year rules of a digit string.
 */
using System;
using System.Collections;
using Neo.Core;
using Neo.Framework;
using cyviRix.Prm.BusinessObject;
using cyviRix.Framework.InterfaceEngine.MessageAssemblies;
using cyviRix.Framework.Util;
using cyviRix.Prm.BusinessObject.Report;

namespace cyviRix.Framework.InterfaceEngine
{
    public class LogError : CommonBase
    {
        /// <summary>
        /// Keys are boxed int error codes and values are template strings; the table is filled once
        /// in the constructor and only read afterwards.
        /// </summary>
        private Hashtable hashTable;

        public LogError()
        {
            hashTable = new Hashtable();
            initErrors();
        }

        /// <summary>
        /// Error entries are the timestamp, a tab, then the text; GetTimestamp already ends in a
        /// tab, so Error entries carry two tabs between stamp and text while Debug entries carry
        /// one.
        /// </summary>
        public static void LogToInterfaceEngineLog_Error(string s)
        {
            log4net.ILog log = Logging.MyLogger;
            log.Error(GetTimestamp() + "\t" + s);
        }

        /// <summary>
        /// Same layout as the single-argument form, with the exception handed to log4net so its
        /// details are logged with the entry.
        /// </summary>
        public static void LogToInterfaceEngineLog_Error(string s, Exception ex)
        {
            log4net.ILog log = Logging.MyLogger;
            log.Error(GetTimestamp() + "\t" + s, ex);
        }

        public static void LogToInterfaceEngineLog_Debug(string s)
        {
            log4net.ILog log = Logging.MyLogger;
            log.Debug(GetTimestamp() + s);
        }

        public static void LogToInterfaceEngineLog_Debug(string s, Exception ex)
        {
            log4net.ILog log = Logging.MyLogger;
            log.Debug(GetTimestamp() + s, ex);
        }

        /// <summary>
        /// The custom format gives month/day/year, 24-hour time and four fractional-second digits
        /// after a colon; the tab inside the format string is copied literally. DateTime.Now is
        /// local time, while LogErrorMessage stamps rows with UtcNow.
        /// </summary>
        private static string GetTimestamp()
        {
            return DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss:ffff" + "\t");
        }

        /// <summary>
        /// Does nothing for an empty uid or a uid with no stored message; otherwise sets the status
        /// to Success, clears the message's error rows and saves the context in one call.
        /// </summary>
        public static void SetMessageSuccess(ObjectContext oc, Guid hl7MessageUid)
        {
            if (hl7MessageUid == Guid.Empty) return;

            var message = new HL7MessageFactory(oc).FindObject(hl7MessageUid);
            if (message == null) return;

            message.Status = HL7MessageStatus.Success;
            message.HL7MessageErrorHL7Message.Clear(true);
            CommonBase.RejectCleanTables(oc);

            oc.SaveChanges();
        }

        // This function handles Logging into HL7MessageError table
        public void LogErrorMessage(HL7InterfaceException e)
        {
            // At this point, revert any pending changes
            if (e.objectContex.HasChanges)
            {
                // Discarding pending work first means the SaveChanges at the end commits only the
                // error row and the status change, not partial changes left by the processing that
                // failed.
                e.objectContex.RejectChanges();
            }

            string error;
            string sError;

            // Fetch the details of the exception from the Exception
            HL7MessageErrorFactory hl7MessageErrorFactory = new HL7MessageErrorFactory(e.objectContex);
            // An existing error row for the message is reused, so repeated failures of one message
            // overwrite its single row instead of adding new ones.
            HL7MessageError hl7MessageError = hl7MessageErrorFactory.FindFirst("HL7MessageUid={0}", e.messageUid);

            HL7MessageFactory hl7MessageFactory = new HL7MessageFactory(e.objectContex);
            HL7Message hl7Mesage = hl7MessageFactory.FindUnique("HL7MessageUid={0}", e.messageUid);

            // e.errorCode must be one of the codes added in initErrors. A template with a {0}
            // placeholder gets missingField formatted into it; for example, code 2 with
            // missingField P123 becomes "Person's Last Name is missing in the XmlMessage with
            // ExternalID :'P123'". A template without a placeholder, such as the empty one for
            // code 0, is dropped and missingField is used as the whole text.
            if (hashTable[e.errorCode].ToString().IndexOf("{0}") > -1)
            {
                sError = string.Format(hashTable[e.errorCode].ToString(), e.missingField);
            }
            else
            {
                sError = e.missingField;
            }

            // The message type is quoted in front, so an ORUR01 failure reads "Error while
            // processing MessageType: 'ORUR01' => " followed by the formatted text.
            error = "Error while processing MessageType: '" + e.msgType + "' => " + sError;

            // Set the ObjectUid and other params.
            if (null == hl7MessageError)
            { hl7MessageError = hl7MessageErrorFactory.CreateObject(); }

            hl7MessageError.HL7MessageUid = e.messageUid;
            hl7MessageError.Error = error;
            hl7MessageError.ErrorStatus = HL7MessageErrorStatus.MessageNotProcessed;
            hl7MessageError.ErrorCode = e.errorCode;
            // Only the latest error text, code and time are kept on the row, and the message
            // itself is then marked Error so the two agree after the save.
            hl7MessageError.LastModifiedDate = DateTime.UtcNow;
            //Update the status of the hl7Message

            hl7Mesage.Status = HL7MessageStatus.Error;

            // One save commits the error row and the message status together.
            e.objectContex.SaveChanges();
        }

        /// <summary>
        /// Codes are not contiguous; 21 to 23, 25, 28, 29 and 31 to 49 have no entry. Hashtable.Add
        /// throws on a repeated key, so each code may appear only once. Entries built on
        /// UIErrorMessage share its list-editor prefix.
        /// </summary>
        private void initErrors()
        {
            string UIErrorMessage = "Please check in 'Desktop->Tools->List Editor->";
            hashTable.Add(0, "");
            hashTable.Add(1, "XMLMessage contains no data");
            hashTable.Add(2, "Person's Last Name is missing in the XmlMessage with ExternalID :'{0}'");
            hashTable.Add(3, UIErrorMessage + "Gender' that an Gender with ExternalID '{0}' exists");
            hashTable.Add(4, UIErrorMessage + "Demographics->Language' that a Language with ExternalID '{0}' exists");
            hashTable.Add(5, UIErrorMessage + "Demographics->Marital Status' that a Marital Status with ExternalID '{0}' exists");
            hashTable.Add(6, UIErrorMessage + "Demographics->Ethnicity' that a Ethnicity with ExternalID '{0}' exists");
            hashTable.Add(7, UIErrorMessage + "Demographics->Race' that a Race with ExternalID '{0}' exists");
            hashTable.Add(8, UIErrorMessage + "Demographics->Phone Type' that a Phone Type with Name '{0}' exists");
            hashTable.Add(9, UIErrorMessage + "System->Provider' that a Provider with ExternalID '{0}' exists");
            hashTable.Add(10, UIErrorMessage + "System->Service Site' that a Service Site with ExternalID '{0}' exists");
            hashTable.Add(11, "Please check in 'Desktop->Find Patient' that the patient with ExternalID '{0}' is InActive");
            hashTable.Add(12, "Please check in 'Desktop->Find Patient' that the patient with ExternalID '{0}' exists");
            hashTable.Add(13, "Please check in 'Desktop->Find Patient' that the multiple patients exists with ExternalID '{0}' ");
            hashTable.Add(14, "Appointment does not exist with the ExternalID '{0}'");
            hashTable.Add(15, "Multiple appointments exist with the ExternalID '{0}'");
            hashTable.Add(16, "Please check in 'Desktop->Tools->List Editor->Schedule->Appointment Status' with Name '{0}' exists");
            hashTable.Add(17, "Please check in 'Desktop->Tools->List Editor->Schedule->Calendar' that a Calendar exists for the Provider with ExternalID '{0}'");
            hashTable.Add(24, "Please check in 'Desktop->Tools->List Editor->Schedule->Calendar with ExternalID '{0}'");
            hashTable.Add(30, "Please check in 'Desktop->Find Patient' that the multiple patients exist with ExternalID '{0}'");
            hashTable.Add(18, "Please check in 'Desktop->Tools->List Editor->Schedule->Appointment Type' with ExternalID and Name '{0}' exists");
            hashTable.Add(19, "Please check in 'Desktop->Tools->List Editor->Schedule->Calendar' that more then one Calendar exists for the Provider with ExternalID '{0}'");
            hashTable.Add(20, "Please check the Xml message :'{0}'");
            hashTable.Add(26, "Please check in ListPatientClass table that a Patient Class with ExternalID OR Name OR ANSICode '{0}' exists");
            hashTable.Add(27, "Appointment already exisits with the Externalid '{0}'");
            hashTable.Add(50, UIErrorMessage + "Demographics->Relationship that a Relationship with ExternalID OR Name OR ANSICode '{0}' exists");
        }

        /// <summary>
        /// Reads characters 1 to 4 as the year, 5 and 6 as the month and 7 and 8 as the day,
        /// ignoring anything after; a string shorter than eight characters makes Substring throw,
        /// and non-digits make Convert.ToInt32 throw. Range checks run in order day, month, then
        /// day-in-month, and the first failure decides the returned text. Every text other than
        /// "Valid" ends with "in the given " and a trailing space.
        /// </summary>
        public string validateDate(string Date)
        {
            int year = Convert.ToInt32(Date.Substring(0, 4));
            int month = Convert.ToInt32(Date.Substring(4, 2));
            int day = Convert.ToInt32(Date.Substring(6, 2));

            if (day >= 1 && day <= 31)
            {
                if (month >= 1 && month <= 12)
                {
                    bool yearvalue = this.Leapyear(year);

                    if (yearvalue)
                    {
                        bool i = this.ValidateDay(month, day, yearvalue);
                        if (i)
                        {
                            return "Valid";
                        }
                        else
                        {
                            return "Day is not valid for the specified month in the given ";
                        }
                    }
                    else
                    {
                        bool j = this.ValidateDay(month, day, yearvalue);
                        if (j)
                        {
                          return "Valid";
                        }
                        else
                        {
                          return "Day is not valid for the specified month in the given ";
                        }
                    }
                }
                else
                {
                    return "Month should be between 1 and 12 in the given ";
                }
            }
            else
            {
                return "Day should be between 1 and 31 in the given ";
            }
        }

        /// <summary>
        /// mon holds the days in each month with February at 29; February in a non-leap year is
        /// capped at 28 instead, so day 29 of month 2 passes only when yearvalue is true. Months
        /// outside 1 to 12 return false, and days below 1 are screened by the caller.
        /// </summary>
        private bool ValidateDay(int month, int date, bool yearvalue)
        {
            int[] mon = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            switch (month)
            {
                case 1: if (date <= mon[0]) { return true; } break;
                case 2: if (yearvalue) { if (date <= mon[1]) { return true; } } else { if (date <= 28) { return true; } } break;
                case 3: if (date <= mon[2]) { return true; } break;
                case 4: if (date <= mon[3]) { return true; } break;
                case 5: if (date <= mon[4]) { return true; } break;
                case 6: if (date <= mon[5]) { return true; } break;
                case 7: if (date <= mon[6]) { return true; } break;
                case 8: if (date <= mon[7]) { return true; } break;
                case 9: if (date <= mon[8]) { return true; } break;
                case 10: if (date <= mon[9]) { return true; } break;
                case 11: if (date <= mon[10]) { return true; } break;
                case 12: if (date <= mon[11]) { return true; } break;
                default: return false;
            }

            return false;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the test reads: divisible by 4 but not by 100, or
        /// divisible by 400. Worked cases: 1996 is leap, 1900 is not (divisible by 100 but not
        /// 400), 2000 is.
        /// </summary>
        private bool Leapyear(int year)
        {
            if (year % 100 != 0 && year % 4 == 0 || year % 100 == 0 && year % 400 == 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Carries its data in public fields rather than in the exception message. The parameterless
    /// constructor leaves every field at its default, including a null objectContex, while
    /// LogErrorMessage reads objectContex first.
    /// </summary>
    public class HL7InterfaceException : ApplicationException
    {
        public int errorCode;
        public string missingField;
        public string msgType;
        public ObjectContext objectContex;
        public Guid messageUid;
        public HL7InterfaceException()
        {
        }

        public HL7InterfaceException(int errorCode, string missingField, string msgType, ObjectContext objectContext, Guid messageUid)
        {
            this.errorCode = errorCode;
            this.missingField = missingField;
            this.msgType = msgType;
            this.objectContex = objectContext;
            this.messageUid = messageUid;
        }
    }
}
