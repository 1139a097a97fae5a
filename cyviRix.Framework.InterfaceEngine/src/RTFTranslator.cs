/*
 * Turns one visit, given as an XML message, into an RTF visit report, and also supplies the RTF
 * picture code for a provider signature image. Decode reads a template file, then builds the
 * report body section by section from the XML: patient header, CC, HPI, medications, history, ROS,
 * vitals, PE, DX, Rx, services, plan, exercise, diet, referrals, instructions and signature. Vital
 * signs come from ObservationOrder and ObservationValue lookups through the message transmission's
 * Context, not from the XML. Free-text notes pass through ConvertRTFtoText, and addendum lines
 * come from FormatAddendum. The finished body replaces the "<content>" marker in the template, and
 * that text is returned.
 */
#region Using Directives

using ApplicationServer.Interfaces;
using cyviRix.FrameworkBO.Util;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

#endregion

namespace cyviRix.Framework.InterfaceEngine
{
    /// <summary>
    /// Builds an RTF visit report from a visit XML message.
    /// </summary>
    public class RTFTranslator : RichTextBox, IInterfaceTranslator
    {
        /// <summary>
        /// Option flags for GdipEmfToWmfBits, given as bit values that can be combined. The
        /// conversion in GetRtfImage passes only the default.
        /// </summary>
        private enum EmfToWmfBitsFlags
        {
            EmfToWmfBitsFlagsDefault = 0x00000000,
            EmfToWmfBitsFlagsEmbedEmf = 0x00000001,
            EmfToWmfBitsFlagsIncludePlaceable = 0x00000002,
            EmfToWmfBitsFlagsNoXORClip = 0x00000004
        };

        private const string RTF_HEADER = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033";

        private const string RTF_IMAGE_POST = @"}";

        /// <summary>
        /// GDI+ conversion from an enhanced metafile handle to Windows metafile bytes. Called with
        /// a zero size and a null buffer, it returns the number of bytes needed. Called again with
        /// a buffer of that size, it fills the buffer.
        /// </summary>
        [DllImport("gdiplus.dll")]
        private static extern uint GdipEmfToWmfBits(IntPtr _hEmf, uint _bufferSize, byte[] _buffer, int _mappingMode, EmfToWmfBitsFlags _flags);

        /// <summary>
        /// Frees the enhanced metafile handle that GetRtfImage takes from the Metafile, once its
        /// bytes have been converted.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteEnhMetaFile(IntPtr _hEmf);

        /// <summary>
        /// Format for addendum timestamps: month/day/year followed by a 12-hour time with an AM/PM
        /// marker.
        /// </summary>
        private string dateFormatNumbersTime = "MM/dd/yyyy hh:mm tt";

        /// <summary>
        /// RTFTranslator Constructor
        /// </summary>
        public RTFTranslator()
        {
        }

        #region IInterfaceTranslator Members

        public TranslatorMessage Encode(cyviRix.Prm.BusinessObject.HL7Partner partner, string input, ref string parseError)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Builds the whole report as one string through many small string appends. Most XML
        /// lookups use SelectSingleNode(...).InnerText with no null check, so the visit XML must
        /// contain every element read this way or a NullReferenceException ends the call. Only a
        /// few sections check for their parent node first: Medications, Reviewed, PE and RX. The
        /// messageTransmission argument supplies the data Context used for addenda, vitals and the
        /// signature.
        /// </summary>
        public string Decode(MessageTransmission messageTransmission, cyviRix.Prm.BusinessObject.MessagesToSend message, int messageControlId)
        {
            int i = 0;
            // The template path is built by plain string concatenation, so SendMessageDirectory
            // must already end with a path separator for this to point at Template\Template.rtf
            // inside it.
            string PathVisitNote = message.HL7PartnerMessage.HL7Partner.SendMessageDirectory + @"Template\Template.rtf";
            XmlDocument xDocinput = new XmlDocument();
            // The whole message is parsed up front. Every later lookup uses "//" XPath, which
            // matches the first such element anywhere in the document.
            xDocinput.LoadXml(message.XmlMessage);

            DateTime today = new DateTime();
            today = System.DateTime.Now;

            // The template is read into memory in full and the reader is closed before any XML is
            // processed. The file's "<content>" marker is replaced at the very end.
            TextReader Reporttemplate = new StreamReader(PathVisitNote);

            String ReportdataCreated = Reporttemplate.ReadToEnd();
            String Reportdata = string.Empty;
            Reporttemplate.Close();

            /***************** Reason For Visit Header Table - Start **************************/

            string firstName = string.Empty;
            string lastName = string.Empty;
            string middleName = string.Empty;
            string suffix = string.Empty;
            string fullName = string.Empty;

            // Each name part must exist as an element, even if empty, because InnerText is read
            // without a null check.
            firstName = xDocinput.DocumentElement.SelectSingleNode("//patient/name/firstName").InnerText;
            lastName = xDocinput.DocumentElement.SelectSingleNode("//patient/name/lastName").InnerText;
            middleName = xDocinput.DocumentElement.SelectSingleNode("//patient/name/middleName").InnerText;
            suffix = xDocinput.DocumentElement.SelectSingleNode("//patient/name/suffix").InnerText;
            // The name is laid out as last name, suffix, then first and middle names. For example,
            // Doe, Jr, Jane and an empty middle name give "Doe Jr, Jane ".
            fullName = string.Format("{0} {1}, {2} {3}", lastName, suffix, firstName, string.IsNullOrEmpty(middleName) ? "" : middleName);

            Reportdata += @"\b Patient: \b0 " + fullName;

            string visitDt = string.Empty;
            visitDt = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/visitDate").InnerText;
            // The visit date is parsed with the current culture's rules and reformatted as
            // MM/dd/yyyy in the DOS line. The today variable is reused here to hold that date.
            today = Convert.ToDateTime(visitDt);

            Reportdata += @"\b\line DOS: \b0 " + today.ToString("MM/dd/yyyy");

            // The date of birth is copied as written in the XML, without parsing or reformatting.
            string dob = xDocinput.DocumentElement.SelectSingleNode("//patient/DOB").InnerText;
            Reportdata += @"\b\line DOB: \b0 " + dob;

            string typeofVisit = "";

            // The type of visit and the reason for visit are always printed with their labels,
            // even when the text is empty.
            typeofVisit = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/typeOfVisit").InnerText;
            if (string.IsNullOrEmpty(typeofVisit))
            {
                typeofVisit = string.Empty;
            }

            Reportdata += @"\b\line TOV: \b0 " + typeofVisit;

            string reasonofVisit = "";

            reasonofVisit = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/visitReason").InnerText;
            if (string.IsNullOrEmpty(reasonofVisit))
            {
                reasonofVisit = string.Empty;
            }

            Reportdata += @"\b\par Reason For Visit: \b0 " + reasonofVisit;

            // The same firstName and lastName locals are reused for the primary care provider and
            // the rendering provider. Both are printed last name first, with no comma between the
            // parts.
            firstName = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/PrimaryCareprovider/firstName").InnerText;
            lastName = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/PrimaryCareprovider/lastName").InnerText;
            Reportdata += @"\b\line Doctor: \b0 " + String.Format("{0} {1}", lastName, firstName);

            firstName = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/Renderingprovider/firstName").InnerText;
            lastName = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/Renderingprovider/lastName").InnerText;
            Reportdata += @"\b\line Dictator: \b0 " + String.Format("{0} {1}", lastName, firstName);

            /***************** Reason For Visit Header Table - End **************************/

            /***************** Visit Notes - Start **************************/

            XmlNodeList xnlistVisitComments = xDocinput.DocumentElement.SelectSingleNode("//VisitComment").ChildNodes;

            // One holder per note section. Each is filled by the VisitComment loop below and read
            // later by its own section: CC, HPI, ROS, vitals, PE, DX, Rx, services, plan and
            // patient instructions.
            string planComment = "";
            string patientInstruction = "";
            string ccNotes = "";
            string hpiNotes = "";
            string dxNotes = "";
            string rxNotes = "";
            string rosNotes = "";
            string peNotes = "";
            string soNotes = "";
            string spNotes = "";
            string vitalNotes = "";
            // Per-section counts of non-empty entries. A second or later entry for a section is
            // treated as an addendum.
            int pcCount = 0;
            int piCount = 0;
            int ccCount = 0;
            int dxCount = 0;
            int hpicount = 0;
            int rxCount = 0;
            int rosCount = 0;
            int peCount = 0;
            int soCount = 0;
            int spCount = 0;
            int vitalCount = 0;
            // These two values carry over between loop passes. A VisitComment child without
            // modifiedByProvider or modifiedDate reuses the values from an earlier child. If no
            // child ever sets them, the defaults are Guid.Empty and the current time.
            Guid modifiedByProvider = Guid.Empty;
            DateTime modifiedDate = DateTime.Now;
            // Walks every child of the first VisitComment element. Each child may carry any mix of
            // note fields, and they are handled one after another in the same pass.
            for (i = 0; i < xnlistVisitComments.Count; i++)
            {
                if (xnlistVisitComments[i].SelectSingleNode("modifiedByProvider") != null)
                {
                    modifiedByProvider = new Guid(xnlistVisitComments[i].SelectSingleNode("modifiedByProvider").InnerText);
                }
                if (xnlistVisitComments[i].SelectSingleNode("modifiedDate") != null)
                {
                    modifiedDate = Convert.ToDateTime(xnlistVisitComments[i].SelectSingleNode("modifiedDate").InnerText);
                }
                // Each note field works the same way. A non-empty value is converted from RTF to
                // plain text and replaces the stored text, so only the last non-empty entry for a
                // section reaches the report. From the second entry onward, an addendum line
                // naming the provider and date is added after it.
                if (xnlistVisitComments[i].SelectSingleNode("planComment") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("planComment").InnerText))
                    {
                        planComment = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("planComment").InnerText);
                        pcCount = pcCount + 1;
                        if (pcCount > 1)//If Addendum
                        {
                            // The addendum text is plain, but ConvertRTFtoText still wraps it in
                            // an RTF shell and reads back its text. The " \line " between the two
                            // parts becomes a line break in the final RTF.
                            planComment = planComment + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                if (xnlistVisitComments[i].SelectSingleNode("patientInstruction") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("patientInstruction").InnerText))
                    {
                        patientInstruction = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("patientInstruction").InnerText);
                        piCount = piCount + 1;
                        if (piCount > 1)//If Addendum
                        {
                            patientInstruction = patientInstruction + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                // Uses the same replace-and-addendum rule for the chief complaint notes, which the
                // CC section reads later.
                if (xnlistVisitComments[i].SelectSingleNode("CCNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("CCNotes").InnerText))
                    {
                        ccNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("CCNotes").InnerText);
                        ccCount = ccCount + 1;
                        if (ccCount > 1)//If Addendum
                        {
                            ccNotes = ccNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                if (xnlistVisitComments[i].SelectSingleNode("hpiNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("hpiNotes").InnerText))
                    {
                        hpiNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("hpiNotes").InnerText);
                        hpicount = hpicount + 1;
                        if (hpicount > 1)//If Addendum
                        {
                            hpiNotes = hpiNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                if (xnlistVisitComments[i].SelectSingleNode("dxNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("dxNotes").InnerText))
                    {
                        dxNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("dxNotes").InnerText);
                        dxCount = dxCount + 1;
                        if (dxCount > 1)//If Addendum
                        {
                            dxNotes = dxNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                if (xnlistVisitComments[i].SelectSingleNode("rxNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("rxNotes").InnerText))
                    {
                        rxNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("rxNotes").InnerText);
                        rxCount = rxCount + 1;
                        if (rxCount > 1)//If Addendum
                        {
                            rxNotes = rxNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                if (xnlistVisitComments[i].SelectSingleNode("rosNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("rosNotes").InnerText))
                    {
                        rosNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("rosNotes").InnerText);
                        rosCount = rosCount + 1;
                        if (rosCount > 1)//If Addendum
                        {
                            rosNotes = rosNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                if (xnlistVisitComments[i].SelectSingleNode("peNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("peNotes").InnerText))
                    {
                        peNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("peNotes").InnerText);
                        peCount = peCount + 1;
                        if (peCount > 1)//If Addendum
                        {
                            peNotes = peNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                if (xnlistVisitComments[i].SelectSingleNode("soNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("soNotes").InnerText))
                    {
                        soNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("soNotes").InnerText);
                        soCount = soCount + 1;
                        if (soCount > 1)//If Addendum
                        {
                            soNotes = soNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                if (xnlistVisitComments[i].SelectSingleNode("spNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("spNotes").InnerText))
                    {
                        spNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("spNotes").InnerText);
                        spCount = spCount + 1;
                        if (spCount > 1)//If Addendum
                        {
                            spNotes = spNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
                // Vital notes follow the same rule. They are appended after the measured vitals,
                // or used alone when no measurements are found.
                if (xnlistVisitComments[i].SelectSingleNode("vitalNotes") != null)
                {
                    if (!string.IsNullOrEmpty(xnlistVisitComments[i].SelectSingleNode("vitalNotes").InnerText))
                    {
                        vitalNotes = ConvertRTFtoText(xnlistVisitComments[i].SelectSingleNode("vitalNotes").InnerText);
                        vitalCount = vitalCount + 1;
                        if (vitalCount > 1)//If Addendum
                        {
                            vitalNotes = vitalNotes + " \\line  " + ConvertRTFtoText(FormatAddendum(messageTransmission, modifiedByProvider, modifiedDate));
                        }
                    }
                }
            }
            /***************** Visit Notes - End **************************/

            /***************** CC - Start **************************/

            string strCC = "";
            string strCCDetail = "";
            // CC items are read from the first CC element. This same node list is reused by the
            // HPI section to decide which symptoms appear and in what order.
            XmlNodeList nodeListCC = xDocinput.DocumentElement.SelectSingleNode("//CC").ChildNodes;
            for (i = 0; i < nodeListCC.Count; i++)
            {
                // Only the symptom name fills the format, so each pass first adds "Name, ".
                strCCDetail += string.Format("{0}, ", nodeListCC[i].SelectSingleNode("SymptonName").InnerText, nodeListCC[i].SelectSingleNode("Notes").InnerText);
                strCC = nodeListCC[i].SelectSingleNode("Notes").InnerText;

                // When the item has notes, the trailing ", " just added is cut and the notes
                // follow after a space. For example, Cough with no notes and Fever with notes
                // "high" build "Cough, Fever high, ", and the final trim gives "Cough, Fever
                // high".
                if (!string.IsNullOrEmpty(strCC))
                {
                    if (!string.IsNullOrEmpty(strCCDetail))
                    {
                        strCCDetail = strCCDetail.Remove(strCCDetail.Length - 2, 2);
                    }
                    strCCDetail += string.Format(" {0}, ", strCC);
                }
            }
            // Removes the last ", " left by the loop. This only runs when at least one item added
            // text, so the string is always at least 2 characters long here.
            if (!string.IsNullOrEmpty(strCCDetail))
            {
                strCCDetail = strCCDetail.Remove(strCCDetail.Length - 2, 2);
            }
            // The CC notes go in a new paragraph after the items, or stand alone when there are no
            // items. Newlines in them become RTF \line breaks either way.
            if (!string.IsNullOrEmpty(ccNotes))
            {
                if (!string.IsNullOrEmpty(ccNotes) && !string.IsNullOrEmpty(strCCDetail.Trim()))
                {
                    strCCDetail += string.Format("\\par {0} ", ccNotes.Replace("\n", "\\line "));
                }
                if (!string.IsNullOrEmpty(ccNotes) && string.IsNullOrEmpty(strCCDetail.Trim()))
                {
                    strCCDetail += ccNotes.Replace("\n", "\\line ");
                }
            }
            // The CC heading is written only when there are items or notes.
            if (!string.IsNullOrEmpty(strCCDetail.Trim()))
            {
                Reportdata += @"\b\par CC \b0 \line " + strCCDetail;
            }

            /***************** CC - End **************************/

            /***************** HPI - Start **************************/

            string strHPI = "";
            string HpiCategoryName1 = "";
            string HpiName1 = "";
            string HpiSymptomName = "";
            string prevHpiCategoryName = "";
            string prevHpiSymptomName = "";
            // HPI answers are grouped under the CC symptoms. The outer loop follows CC order, and
            // the inner loop scans every HPI entry for a matching symptom name, so HPI entries
            // whose symptom is not among the CC items never appear.
            XmlNodeList nodeListHPI = xDocinput.DocumentElement.SelectSingleNode("//HPI").ChildNodes;
            string pastHPI = "";
            string HpiNotesAnswer;
            bool hpiMatch;
            // prevHpiSymptomName carries over across CC items. If the same symptom name appears
            // twice in a row in the CC list, the second one adds its answers without a new symptom
            // heading.
            for (int j = 0; j < nodeListCC.Count; j++)
            {
                hpiMatch = false;
                // Reads the CC symptom name that the HPI entries are matched against.
                pastHPI = nodeListCC[j].SelectSingleNode("SymptonName").InnerText;
                for (i = 0; i < nodeListHPI.Count; i++)
                {
                    HpiSymptomName = nodeListHPI[i].SelectSingleNode("HpiSymptomName").InnerText;
                    if (pastHPI == HpiSymptomName)
                    {
                        HpiCategoryName1 = nodeListHPI[i].SelectSingleNode("HpiCategoryName").InnerText;
                        HpiName1 = nodeListHPI[i].SelectSingleNode("HpiName").InnerText;
                        HpiNotesAnswer = nodeListHPI[i].SelectSingleNode("Notes").InnerText;
                        // The first match for a new symptom writes its heading. Only the first CC
                        // item skips the leading \line. Clearing prevHpiCategoryName makes the
                        // first category under this symptom start its own indented line.
                        if (prevHpiSymptomName != HpiSymptomName)
                        {
                            if (j == 0)
                            {
                                strHPI += string.Format("{0}: ", HpiSymptomName);
                            }
                            else
                            {
                                strHPI += string.Format("\\line {0}: ", HpiSymptomName);
                            }
                            prevHpiCategoryName = string.Empty;
                        }
                        // A new category starts an indented line, "Category - Name Notes". Further
                        // answers in the same category are added to that line after a comma. For
                        // example, Duration/3 days then Duration/constant produce "\tab Duration -
                        // 3 days , constant ".
                        if (prevHpiCategoryName != HpiCategoryName1)
                        {
                            strHPI += string.Format(" \\line  \\tab {0} - {1} {2}", HpiCategoryName1, HpiName1, HpiNotesAnswer);
                            prevHpiCategoryName = HpiCategoryName1;
                        }
                        else
                        {
                            strHPI += string.Format(", {1} {2}", HpiCategoryName1, HpiName1, HpiNotesAnswer);
                        }
                        prevHpiSymptomName = HpiSymptomName;
                        hpiMatch = true;
                    }
                }
                // A CC symptom with no HPI answers is still listed as a heading. If the text
                // already ends in the 5-character "\line" control word, no second break is added.
                // Otherwise the heading gets its own break before it (except for the first item)
                // and a break after it.
                if (!hpiMatch)
                {
                    if (strHPI.LastIndexOf("\\line") == strHPI.Length - 5)
                    {
                        strHPI += string.Format(" {0}: ", pastHPI);
                    }
                    else
                    {
                        if (j == 0)
                        {
                            strHPI += string.Format("{0}: \\line", pastHPI);
                        }
                        else
                        {
                            strHPI += string.Format("\\line {0}: \\line", pastHPI);
                        }
                    }
                }
            }
            // The HPI notes go after the structured answers, or stand alone, with newlines turned
            // into \line.
            if (!string.IsNullOrEmpty(hpiNotes) && !string.IsNullOrEmpty(strHPI.Trim()))
            {
                strHPI += string.Format(" \\line {0}", hpiNotes.Replace("\n", " \\line "));
            }
            if (!string.IsNullOrEmpty(hpiNotes) && string.IsNullOrEmpty(strHPI.Trim()))
            {
                strHPI += hpiNotes.Replace("\n", " \\line ");
            }
            if (!string.IsNullOrEmpty(strHPI.Trim()))
            {
                Reportdata += @"\b\par HPI \b0 \line " + strHPI;
            }

            /****************** Meds - Start *******************/

            string meds = string.Empty;
            // The medication section is skipped entirely when the message has no Medications
            // element.
            if (xDocinput.DocumentElement.SelectSingleNode("//Medications") != null)
            {
                XmlNodeList nodeListMedications = xDocinput.DocumentElement.SelectSingleNode("//Medications").ChildNodes;
                for (i = 0; i < nodeListMedications.Count; i++)
                {
                    // Every medication after the first starts on a new RTF line.
                    if (i != 0)
                    {
                        meds = meds + @"\line ";
                    }
                    // The SIG text is used when present. Otherwise the drug name and route stand
                    // in for it. Either way, the entry ends with "; " at this point.
                    if (!string.IsNullOrEmpty(nodeListMedications[i].SelectSingleNode("MedSIG").InnerText))
                    {
                        meds = meds + string.Format("{0}; ", nodeListMedications[i].SelectSingleNode("MedSIG").InnerText);//inner text
                    }
                    else
                    {
                        meds = meds + string.Format("{0} {1}; ",
                           nodeListMedications[i].SelectSingleNode("MedSIGDrugName").InnerText,//Drug Name
                           nodeListMedications[i].SelectSingleNode("MedSIGRoute").InnerText);//Route
                    }
                    // The flag checks are case-insensitive and ignore surrounding spaces. Each
                    // true flag adds a phrase followed by ", ".
                    if (string.Compare(nodeListMedications[i].SelectSingleNode("Dispense").InnerText.Trim(), "TRUE", true) == 0)
                    {
                        meds = meds + "Ordered Dispense As Written, ";
                    }
                    if (string.Compare(nodeListMedications[i].SelectSingleNode("Administerd").InnerText.Trim(), "True", true) == 0)
                    {
                        meds = meds + "Administerd, ";
                    }
                    if (string.Compare(nodeListMedications[i].SelectSingleNode("MaintainenceDrug").InnerText.Trim(), "TRUE", true) == 0)
                    {
                        meds = meds + "maintainence Drug, ";
                    }
                    // Cuts the comma left by the last flag phrase. If no flag was set, the entry
                    // still ends in "; ", which is cut below.
                    if (meds.EndsWith(", "))
                    {
                        meds = meds.Remove(meds.Length - 2, 2);
                    }
                    // A sample note is added after the flags with a leading comma.
                    if (string.Compare(nodeListMedications[i].SelectSingleNode("Sample").InnerText.Trim(), "TRUE", true) == 0)
                    {
                        meds = meds + ", Sample was given.";
                    }
                    // For example, "Take 1 tab daily; " with no flags loses its "; ", while "Take
                    // 1 tab daily; Ordered Dispense As Written" stays as it is. The string is at
                    // least 2 characters long here because every entry has added text.
                    if (meds.Substring(meds.Length - 2, 2).Equals("; "))
                    {
                        meds = meds.Substring(0, meds.Length - 2);
                    }
                }

                if (!string.IsNullOrEmpty(meds.Trim()))
                {
                    Reportdata += @"\b\par Current Medication: \b0 \line " + meds;
                }
            }

            /****************** Meds - End *******************/

            /****************** Reviewed - Start *******************/

            string history = "";
            // The history names are joined directly after the fixed lead-in, with no separator
            // between them.
            if (xDocinput.DocumentElement.SelectSingleNode("//Reviewed") != null)
            {
                XmlNodeList nodeListHistory = xDocinput.DocumentElement.SelectSingleNode("//Reviewed").ChildNodes;
                history = "I have reviewed the ";
                for (i = 0; i < nodeListHistory.Count; i++)
                {
                    history = history + string.Format("{0}", nodeListHistory[i].SelectSingleNode("historyName").InnerText);
                }
                // The section is written only when something beyond the lead-in was added.
                if (!string.IsNullOrEmpty(history.Replace("I have reviewed the ", "").Trim()))
                {
                    Reportdata += @"\b\par Review of History " + @"\b0 \line " + history;
                }
            }

            /****************** Reviewed - End *******************/

            /****************** ROS - Start *******************/

            string rosSystemName1 = "";
            string pastrosSystemName = "";
            string rosSymptomName1 = "";
            string strROS = "";
            string rosDenyFlag1 = "";
            // ROS entries are grouped by system name. A system heading is written each time the
            // name differs from the previous entry, so the input should list entries of one system
            // together.
            XmlNodeList nodeListROS = xDocinput.DocumentElement.SelectSingleNode("//ROS").ChildNodes;
            for (i = 0; i < nodeListROS.Count; i++)
            {
                rosSystemName1 = nodeListROS[i].SelectSingleNode("rosSystemName").InnerText;
                rosSymptomName1 = nodeListROS[i].SelectSingleNode("rosSymptomName").InnerText;
                rosDenyFlag1 = nodeListROS[i].SelectSingleNode("rosDenyFlag").InnerText;
                // A deny flag of "True" (any case) prints "no". Any other value prints a bold
                // "has", and the bold is ended by the \b0 added in the entry format below.
                if (string.Compare(rosDenyFlag1.Trim(), "True", true) != 0)
                {
                    rosDenyFlag1 = @"\b has";
                }
                else
                {
                    rosDenyFlag1 = "no";
                }
                // Before a new system heading, the ", " after the previous system's last entry is
                // removed. Only the first system omits the leading \line.
                if (pastrosSystemName != rosSystemName1)
                {
                    if (!string.IsNullOrEmpty(strROS))
                    {
                        strROS = strROS.Remove(strROS.Length - 2, 2);
                    }
                    if (i == 0)
                    {
                        strROS += string.Format("{0}: ", rosSystemName1);
                    }
                    else
                    {
                        strROS += string.Format("\\line {0}: ", rosSystemName1);
                    }
                }

                // Each entry is written as flag word, symptom, \b0, then a space and the ROS
                // notes, and ends with ", ". That trailing separator is removed when the next
                // system starts or after the loop.
                strROS = strROS + string.Format("{0} {1}{2} {3}, ",
                    rosDenyFlag1,
                    rosSymptomName1,
                    string.Compare(rosDenyFlag1.Trim(), "True", true) != 0 ? @"\b0" : "",
                    String.Concat(" ", nodeListROS[i].SelectSingleNode("rosNotes").InnerText));//rosNotes

                pastrosSystemName = rosSystemName1;
            }
            if (!string.IsNullOrEmpty(strROS))
            {
                strROS = strROS.Remove(strROS.Length - 2, 2);
            }

            // The ROS free-text notes are separated from the structured list by a blank line, or
            // stand alone when the list is empty.
            if (!string.IsNullOrEmpty(rosNotes) && !string.IsNullOrEmpty(strROS.Trim()))
            {
                strROS += string.Format(" \\line \\line {0}", rosNotes.Replace("\n", " \\line "));
            }
            if (!string.IsNullOrEmpty(rosNotes) && string.IsNullOrEmpty(strROS.Trim()))
            {
                strROS += rosNotes.Replace("\n", " \\line ");
            }
            if (!string.IsNullOrEmpty(strROS.Trim()))
            {
                Reportdata += @"\b\par ROS \b0 \line " + strROS;
            }

            /****************** ROS - End *******************/

            /****************** Vitals - Start *******************/
            string vitalSign = "";

            // Vitals come from the database, not the XML. The query finds the visit's observation
            // orders that have a zero Inactive value and a null VisitProcedureUid, using the
            // visitid element parsed as a Guid, which throws if the text is not a Guid.
            IEntityObjectList<ObservationOrder> observationOrders = new ObservationOrderFactory(messageTransmission.Context).Find("VisitUid ={0} And Inactive={1} And VisitProcedureUid={2}",
                                                                                                                       new Guid(xDocinput.DocumentElement.SelectSingleNode("//visitDetails/visitid").InnerText),
                                                                                                                       0,
                                                                                                                       null);
            // Orders are sorted oldest first by last modified date, so the report lists repeated
            // vitals in the order they were recorded.
            observationOrders.Sort("LastModifiedDate", SortDirection.Ascending);

            Double heightFeet = new Double();
            Double heightInches = new Double();
            // Each order gets its own block of vital lines, and blocks are separated by a blank
            // line. Every lookup below is limited to vitals values of that order's
            // ObservationOrderUid.
            for (i = 0; i < observationOrders.Count; i++)
            {
                if (!string.IsNullOrEmpty(vitalSign))
                {
                    vitalSign += " \\line \\line ";
                }
                string weightStroz = "";
                double weightLbs = 0;
                double weightOz = 0;
                // FindFirst takes the first value for the item id used for weight, or null when
                // there is none. The weight line is then skipped.
                ObservationValue weight = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}", new Guid("00000000-0000-0000-7777-100000000070"), 1, observationOrders[i].ObservationOrderUid);
                if (weight != null)// Weight in lbs, oz
                {
                    // When Modifier2Name is empty, the stored metric value is converted to pounds
                    // and ounces. Otherwise Modifier2Name is printed as the number the patient
                    // gave.
                    if (string.IsNullOrEmpty(weight.Modifier2Name)) // No measurement taken
                    {
                        MetricConversions.ConvertToStandardWeight(Convert.ToDouble(weight.MetricValue1), out weightLbs, out weightOz);
                        // The ounces are shown with two decimals and a whole number drops its
                        // ".00". For example, 3 becomes "3" and 3.5 stays "3.50".
                        weightStroz = weightOz.ToString("###0.00");
                        if (weightStroz.Substring(weightStroz.Length - 3, 3).Equals(".00"))
                        {
                            weightStroz = weightStroz.Remove(weightStroz.Length - 3);
                        }
                        // The item name is printed without its " (kg)" text, followed by the
                        // pounds and ounces, then Modifier1Name.
                        vitalSign = vitalSign + string.Format("{0}: {1} {2} \\line ", weight.ObservationItem.Name.Replace(" (kg)", ""), weightLbs.ToString() + " lb " + weightStroz + " oz ", weight.Modifier1Name);
                    }
                    else // Patient said a number
                    {
                        vitalSign = vitalSign + string.Format("{0} {1} by patient \\line ", weight.ObservationItem.Name.Replace(" (kg)", ""), weight.Modifier2Name);
                    }
                }
                ObservationValue height = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}", new Guid("00000000-0000-0000-7777-100000000071"), 1, observationOrders[i].ObservationOrderUid);
                if (height != null) // Height in ft, in
                {
                    if (string.IsNullOrEmpty(height.Modifier2Name)) // No measurement taken
                    {
                        // Height uses the same measured-or-stated rule as weight, converted to
                        // feet and inches.
                        MetricConversions.ConvertToStandardHeight(Convert.ToDouble(height.MetricValue1), out heightFeet, out heightInches);
                        // Replace(".00", "") drops the ".00" from whole values, so 5 feet shows as
                        // "5" and 5.5 inches shows as "5.50". The " (cm)" text is removed from the
                        // item name.
                        vitalSign += string.Format("{0}: {1} {2} \\line ", height.ObservationItem.Name.Replace(" (cm)", ""), heightFeet.ToString("###0.00").Replace(".00", "") + " ft " + heightInches.ToString("###0.00").Replace(".00", "") + " in ", height.Modifier1Name);
                    }
                    else // Patient said a number 
                    {
                        vitalSign += string.Format("{0} {1} by patient \\line ", height.ObservationItem.Name.Replace(" (cm)", ""), height.Modifier2Name);
                    }
                }
                ObservationValue containment1 = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}",
                new Guid("00000000-0000-0000-7777-100000000006"), 1, observationOrders[i].ObservationOrderUid);//"Head Circumference", HeadCircumference

                if (containment1 != null)
                {
                    // The head value is first formatted to two decimals as text, then passed to
                    // ConvertToStandardInches. The result is formatted the same way, with ".00"
                    // dropped.
                    vitalSign = vitalSign + "Head: " + MetricConversions.ConvertToStandardInches(Convert.ToDouble(containment1.MetricValue1).ToString("###0.00")).ToString("###0.00").Replace(".00", "") + " in" + " \\line ";
                }

                ObservationValue containment = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}",
                new Guid("00000000-0000-0000-7777-100000000007"), 1, observationOrders[i].ObservationOrderUid);// "Body Mass Index", BMI

                if (containment != null)
                {
                    // BMI prints ObservationValue rather than MetricValue1, parsed as a double and
                    // shown to two decimals with a Kg/m2 unit.
                    vitalSign = vitalSign + string.Format("{0}: {1} \\line ", containment.ObservationItem.Name, (Convert.ToDouble(containment.ObservationValue).ToString("###0.00") + " Kg/m2"));
                }
                ObservationValue observationtemperature = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}", new Guid("00000000-0000-0000-7777-100000000072"), 1, observationOrders[i].ObservationOrderUid);
                if (observationtemperature != null)
                {
                    // The stored temperature is converted to Fahrenheit and rounded to 2 decimals,
                    // then shown with one decimal. For example, 98.64 prints as "98.6 F".
                    double temp = Math.Round(MetricConversions.ConvertToFahrenheit(System.Convert.ToDouble(observationtemperature.MetricValue1)), 2);//MetricValue1
                    string tempFeet = temp.ToString("###0.0");

                    vitalSign += string.Format("{0}: {1} {2} \\line ", observationtemperature.ObservationItem.Name.Replace(" (C)", ""), tempFeet + " F", observationtemperature.Modifier1Name);
                }
                ObservationValue observationpulse = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}", new Guid("00000000-0000-0000-7777-100000000010"), 1, observationOrders[i].ObservationOrderUid);
                if (observationpulse != null)
                {
                    // The value held in observationpulse is printed under the label "RR", rounded
                    // to a whole number of breaths per minute, followed by " -" and Modifier1Name.
                    vitalSign = vitalSign + string.Format("RR: {0} {1}\\line ", (System.Convert.ToDouble(observationpulse.MetricValue1).ToString("###0") + " breath/min"), (" -" + observationpulse.Modifier1Name));
                }
                ObservationValue observationrespiratoryrate = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}", new Guid("00000000-0000-0000-7777-100000000012"), 1, observationOrders[i].ObservationOrderUid);
                if (observationrespiratoryrate != null)
                {
                    // This value is printed with the item name minus "Vital ", as a whole number
                    // followed by a percent sign and both modifier names. Convert.ToInt32 rounds
                    // half to even, so 97.5 becomes 98.
                    vitalSign += string.Format("{0}: {1}% {2} {3} \\line ", observationrespiratoryrate.ObservationItem.Name.Replace("Vital ", ""), Convert.ToInt32(Convert.ToDouble(observationrespiratoryrate.MetricValue1)).ToString(), observationrespiratoryrate.Modifier1Name, observationrespiratoryrate.Modifier2Name);
                }
                // A single heart rate value stored as text comes from one item id. The heart rate
                // list comes from three other item ids.
                ObservationValue HeartRateOtherManual = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}", new Guid("00000000-0000-0000-7777-100000000016"), 1, observationOrders[i].ObservationOrderUid); // Heart Rate other char type
                IEntityObjectList<ObservationValue> HeartRates = new ObservationValueFactory(messageTransmission.Context).Find("(ObservationItemUid = {0} or ObservationItemUid = {1} or ObservationItemUid = {2}) and IsVitals = {3} and ObservationOrderUid = {4}",
                                                                                                                    new Guid("00000000-0000-0000-7777-100000000017"),
                                                                                                                    new Guid("00000000-0000-0000-7777-100000000018"),
                                                                                                                    new Guid("00000000-0000-0000-7777-100000000019"),
                                                                                                                    1,
                                                                                                                    observationOrders[i].ObservationOrderUid); // Heart Rate (Manual/Other/Monitored)
                // The list is sorted by item id and then by last modified date, both in descending
                // order, so readings of one kind stay together with the newest first.
                HeartRates.Sort(new string[] { "ObservationItemUid", "LastModifiedDate" }, SortDirection.Descending);
                // The text value prints as "Heart Rate: - value". If there is no text value but
                // the list has entries, a bare "Heart Rate:" heading is written instead, so the
                // list lines always sit under one heading.
                if (HeartRateOtherManual != null)
                {
                    vitalSign += string.Format("Heart Rate: {0} {1} \\line ", "-", HeartRateOtherManual.ObservationValue);
                }
                if (HeartRateOtherManual == null && HeartRates.Count > 0)
                {
                    vitalSign += string.Format("Heart Rate: \\line ");
                }
                // Each listed reading prints its item name minus "Heart Rate ", a whole bpm value
                // and both modifier names.
                for (int j = 0; j < HeartRates.Count; j++)
                {
                    vitalSign += string.Format("{0}: {1} bpm {2} {3} \\line ", HeartRates[j].ObservationItem.Name.Replace("Heart Rate ", ""), Convert.ToDouble(HeartRates[j].MetricValue1).ToString("0"), HeartRates[j].Modifier1Name, HeartRates[j].Modifier2Name);
                }
                string BPSystolic = "";
                string BPDiastoic = "";
                ObservationValue BloodPressureOtherManual = new ObservationValueFactory(messageTransmission.Context).FindFirst("ObservationItemUid = {0} and IsVitals = {1} and ObservationOrderUid = {2}", new Guid("00000000-0000-0000-7777-100000000026"), 1, observationOrders[i].ObservationOrderUid); // Blood Pressure other char type
                IEntityObjectList<ObservationValue> BPs = new ObservationValueFactory(messageTransmission.Context).Find("(ObservationItemUid = {0} or ObservationItemUid = {1} or ObservationItemUid = {2} or ObservationItemUid = {3}) and IsVitals = {4} and ObservationOrderUid = {5}",
                                                                                                                   new Guid("00000000-0000-0000-7777-100000000073"),
                                                                                                                   new Guid("00000000-0000-0000-7777-100000000074"),
                                                                                                                   new Guid("00000000-0000-0000-7777-100000000075"),
                                                                                                                   new Guid("00000000-0000-0000-7777-100000000076"),
                                                                                                                   1,
                                                                                                                    observationOrders[i].ObservationOrderUid);// Blood Pressure (Manual/Sitting/Standing/Monitored)
                // Blood pressure follows the same pattern as heart rate: one text value, then up
                // to four item kinds sorted by item id and then last modified date, in descending
                // order.
                BPs.Sort(new string[] { "ObservationItemUid", "LastModifiedDate" }, SortDirection.Descending);
                if (BloodPressureOtherManual != null)
                {
                    vitalSign += string.Format("Blood Pressure: {0} {1} \\line ", "-", BloodPressureOtherManual.ObservationValue);
                }
                if (BloodPressureOtherManual == null && BPs.Count > 0)
                {
                    vitalSign += string.Format("Blood Pressure: \\line ");
                }
                for (int j = 0; j < BPs.Count; j++)
                {
                    BPSystolic = "";
                    BPDiastoic = "";
                    // The systolic and diastolic parts are each printed only when their nullable
                    // value turns into a non-empty string. For example, 120 and 80 give "120 / 80
                    // mmHg", and a missing diastolic gives "120  mmHg".
                    if (!string.IsNullOrEmpty(Convert.ToString(BPs[j].MetricValue1Null)))
                    {
                        BPSystolic = Convert.ToDouble(BPs[j].MetricValue1).ToString("0");
                    }
                    if (!string.IsNullOrEmpty(Convert.ToString(BPs[j].MetricValue2Null)))
                    {
                        BPDiastoic = "/ " + Convert.ToDouble(BPs[j].MetricValue2).ToString("0");
                    }
                    vitalSign += string.Format("{0} {1} {2} {3} mmHg \\line ", BPs[j].Modifier1Name, BPs[j].Modifier2Name, BPSystolic, BPDiastoic);
                }
            }
            // The vital notes from VisitComment follow the measured vitals, or stand alone when
            // nothing was measured.
            if (!string.IsNullOrEmpty(vitalNotes) && !string.IsNullOrEmpty(vitalSign.Trim()))
            {
                vitalSign += string.Format(" \\line {0}", vitalNotes.Replace("\n", " \\line "));
            }
            if (!string.IsNullOrEmpty(vitalNotes) && string.IsNullOrEmpty(vitalSign.Trim()))
            {
                vitalSign += vitalNotes.Replace("\n", " \\line ");
            }
            // The vitals heading is written only when there are measured values or notes.
            if (!string.IsNullOrEmpty(vitalSign.Trim()))
            {
                Reportdata += @"\b\par Vital Signs: " + @"\b0 \line " + vitalSign;
            }


            /****************** Vitals - End *******************/

            /****************** PE - Start *******************/
            if (xDocinput.DocumentElement.SelectSingleNode("//PE") != null)
            {
                string peSystemName1 = "";
                string strPe = "";
                string pastpeSystemName = "";
                string peSystemName = "";
                string peSymptomName1 = "";
                string peParentSystemName1 = "";
                string peDescriptionName1 = "";
                string peAssociatedNormal = "";
                int peCount1 = 1;
                // PE entries are listed in document order. A numbered, underlined heading is
                // started whenever the parent system or the system name differs from the previous
                // entry.
                XmlNodeList nodeListPe = xDocinput.DocumentElement.SelectSingleNode("//PE").ChildNodes;
                for (i = 0; i < nodeListPe.Count; i++)
                {
                    // The parent system heading is bold and underlined, ending with a colon. It is
                    // kept whole for the comparison below, so entries with the same parent text
                    // stay under one heading.
                    peParentSystemName1 = string.Concat(@"\b \ul ", nodeListPe[i].SelectSingleNode("peParentSystemName").InnerText.Trim(), @"\b0 \ulnone :");
                    peSystemName1 = String.Concat(nodeListPe[i].SelectSingleNode("peSystemName").InnerText, @"\ulnone ", nodeListPe[i].SelectSingleNode("peSystemName").InnerText == "" ? "" : "-");
                    peSymptomName1 = nodeListPe[i].SelectSingleNode("peSymptomName").InnerText;
                    // The text of peNormalFlag decides whether the description opens with \b and
                    // whether it closes with \b0.
                    peDescriptionName1 = String.Concat(
                         nodeListPe[i].SelectSingleNode("peNormalFlag").InnerText == "True" ? "" : @"\b ",
                        nodeListPe[i].SelectSingleNode("peDescriptionName").InnerText,
                        nodeListPe[i].SelectSingleNode("peNormalFlag").InnerText == "1" ? "" : @"\b0 "
                        );
                    // A new parent heading starts a new line (except for the first entry) and
                    // restarts the system numbering at 1.
                    if (pastpeSystemName != peParentSystemName1)
                    {
                        strPe += String.Concat(i > 0 ? " \\line " : "", peParentSystemName1);
                        pastpeSystemName = peParentSystemName1;
                        peCount1 = 1;
                    }
                    // peSystemName is not cleared when the parent changes, so a system name equal
                    // to the one just before it does not get a new numbered line under the new
                    // parent.
                    if (peSystemName != peSystemName1)
                    {
                        strPe += string.Format("{0}", " \\line \\ul " + peCount1.ToString() + ". " + peSystemName1);
                        peSystemName = peSystemName1;
                        peAssociatedNormal = string.Empty;
                        peCount1 = peCount1 + 1;
                    }
                    // Each new symptom writes "Symptom Description Notes. ". Further descriptions
                    // of the same symptom replace the trailing ". " with ", " and add "Description
                    // Notes. ", giving for example "Pupils round, reactive. ".
                    if (peAssociatedNormal != peSymptomName1)
                    {
                        strPe = strPe + string.Format("{0} {1} {2}. ", peSymptomName1, peDescriptionName1, nodeListPe[i].SelectSingleNode("peNotes").InnerText);
                        peAssociatedNormal = peSymptomName1;
                    }
                    else
                    {
                        strPe = String.Concat(strPe.Remove(strPe.Length - 2, 2), ", ");
                        strPe = strPe + string.Format("{0} {1}. ", peDescriptionName1, nodeListPe[i].SelectSingleNode("peNotes").InnerText);
                    }
                }
                // Cuts the ". " after the last entry.
                if (!string.IsNullOrEmpty(strPe))
                {
                    strPe = strPe.Remove(strPe.Length - 2, 2);
                }
                // A result of just ":" counts as empty, so the PE heading is not written for it.
                if (strPe.Trim() == ":")
                {
                    strPe = "";
                }
                // The PE notes are separated from the structured findings by a blank line, or
                // replace an empty result. Newlines become \line.
                if (!string.IsNullOrEmpty(peNotes) && !string.IsNullOrEmpty(strPe.Trim()))
                {
                    strPe = string.Format("{0} \\line \\line {1}", strPe, peNotes.Replace("\n", " \\line "));
                }
                if (!string.IsNullOrEmpty(peNotes) && string.IsNullOrEmpty(strPe.Trim()))
                {
                    strPe = peNotes.Replace("\n", " \\line ");
                }
                if (!string.IsNullOrEmpty(strPe.Trim()))
                {
                    Reportdata += @"\b\par PE \b0 \line " + strPe;
                }
            }
            // When the message has no PE element, the PE notes alone form the section and are
            // added as they are stored.
            if (!string.IsNullOrEmpty(peNotes) && xDocinput.DocumentElement.SelectSingleNode("//PE") == null)
            {
                Reportdata += @"\b\par PE \b0 \line " + peNotes;
            }

            /****************** PE - End *******************/

            /****************** DX - Start *******************/

            string DXName = "";
            XmlNodeList nodeListDX = xDocinput.DocumentElement.SelectSingleNode("//diagnosis").ChildNodes;
            // Each diagnosis name is followed by its notes and a line break, and the DX notes are
            // added after a further break.
            for (i = 0; i < nodeListDX.Count; i++)
            {
                DXName += string.Format("{0} ", nodeListDX[i].SelectSingleNode("diagnosisName").InnerText);
                DXName += string.Format("{0} \\line ", nodeListDX[i].SelectSingleNode("diagNotes").InnerText);
            }
            if (!string.IsNullOrEmpty(dxNotes) && !string.IsNullOrEmpty(DXName.Trim()))
            {
                DXName += string.Format("\\line {0}", dxNotes.Replace("\n", " \\line "));
            }
            if (!string.IsNullOrEmpty(dxNotes) && string.IsNullOrEmpty(DXName.Trim()))
            {
                DXName += dxNotes.Replace("\n", " \\line ");
            }
            if (!string.IsNullOrEmpty(DXName.Trim()))
            {
                Reportdata += @"\b\par DX \b0 \line " + DXName;
            }
            /****************** DX - End *******************/

            /****************** RX - Start *******************/
            if (xDocinput.DocumentElement.SelectSingleNode("//RX") != null)
            {
                string rx = string.Empty;
                XmlNodeList nodeListRx = xDocinput.DocumentElement.SelectSingleNode("//RX").ChildNodes;
                // The first prescription starts without a line break, and later ones start on a
                // new line. The SIG, the flag phrases and ", " separators are built the same way
                // as for medications.
                for (i = 0; i < nodeListRx.Count; i++)
                {
                    if (i == 0)
                    {
                        rx = rx + string.Format("{0}, ",
                        nodeListRx[i].SelectSingleNode("rxMedSIG").InnerText);
                    }
                    else
                    {
                        rx = rx + string.Format("\\line {0}, ",
                        nodeListRx[i].SelectSingleNode("rxMedSIG").InnerText);
                    }
                    if (string.Compare(nodeListRx[i].SelectSingleNode("Dispense").InnerText.Trim(), "TRUE", true) == 0)
                    {
                        rx = rx + "Ordered Dispense As Written, ";
                    }
                    if (string.Compare(nodeListRx[i].SelectSingleNode("Administerd").InnerText.Trim(), "True", true) == 0)
                    {
                        rx = rx + "Administerd, ";
                    }
                    if (string.Compare(nodeListRx[i].SelectSingleNode("MaintainenceDrug").InnerText.Trim(), "TRUE", true) == 0)
                    {
                        rx = rx + "maintainence Drug, ";
                    }
                    if (rx.EndsWith(", "))
                    {
                        rx = rx.Remove(rx.Length - 2, 2);
                    }
                    // The authorization code goes on its own line, and the sample note follows
                    // after a comma.
                    if (!string.IsNullOrEmpty(nodeListRx[i].SelectSingleNode("AuthorCode").InnerText.Trim()))
                    {
                        rx = rx + string.Format("\\line Authorization: {0}", nodeListRx[i].SelectSingleNode("AuthorCode").InnerText.Trim());
                    }
                    if (string.Compare(nodeListRx[i].SelectSingleNode("Sample").InnerText.Trim(), "TRUE", true) == 0)
                    {
                        rx = rx + ", Sample was given.";
                    }
                }
                // This final trim only matters when the last prescription ends with a flag comma
                // that was not cut above.
                if (rx.EndsWith(", "))
                {
                    rx = rx.Remove(rx.Length - 2, 2);
                }
                if (!string.IsNullOrEmpty(rxNotes) && !string.IsNullOrEmpty(rx.Trim()))
                {
                    rx += string.Format(" \\line \\line {0}", rxNotes.Replace("\n", " \\line "));
                }
                if (!string.IsNullOrEmpty(rxNotes) && string.IsNullOrEmpty(rx.Trim()))
                {
                    rx += rxNotes.Replace("\n", " \\line ");
                }
                if (!string.IsNullOrEmpty(rx.Trim()))
                {
                    Reportdata += @"\b\par Rx \b0 \line " + rx;
                }
            }
            /****************** RX - End *******************/

            /****************** Services Performed - Start *******************/
            string spCPTCode = "";
            string spCPTName = "";

            string spName = "";
            string spQuantity = "";

            string spmodifiercode1 = "";
            string spmodifiercode2 = "";
            string spNotesValue = "";

            string sp = "";

            // Services performed are listed from the first visitSP element. Each service ends with
            // a \line.
            XmlNodeList nodeListVisitSP = xDocinput.DocumentElement.SelectSingleNode("//visitSP").ChildNodes;
            for (i = 0; i < nodeListVisitSP.Count; i++)
            {

                spName = nodeListVisitSP[i].SelectSingleNode("spName").InnerText;
                spQuantity = nodeListVisitSP[i].SelectSingleNode("spQuantity").InnerText;
                spmodifiercode1 = nodeListVisitSP[i].SelectSingleNode("spmodifiercode1").InnerText;
                spmodifiercode2 = nodeListVisitSP[i].SelectSingleNode("spmodifiercode2").InnerText;
                spNotesValue = nodeListVisitSP[i].SelectSingleNode("spNotes").InnerText;

                // Writes the service name, its notes after a space, "Qty: n" on a new line, and
                // the modifiers as "; Modifier: m1, m2". Each part is added only when its value is
                // not empty.
                sp = sp + string.Format("{0}", spName);
                if (!string.IsNullOrEmpty(spNotesValue))
                {
                    sp = sp + string.Format(" {0}", spNotesValue);
                }
                if (!string.IsNullOrEmpty(spQuantity))
                {
                    sp = sp + string.Format("\\line Qty: {0}", spQuantity);
                }
                if (!string.IsNullOrEmpty(spmodifiercode1))
                {
                    sp = sp + string.Format("; Modifier: {0}", spmodifiercode1);
                }
                if (!string.IsNullOrEmpty(spmodifiercode2))
                {
                    sp = sp + string.Format(", {0}", spmodifiercode2);
                }
                sp = sp + string.Format("{0}", "\\line ");
                spCPTCode = (nodeListVisitSP[i].SelectSingleNode("spCPTcode") == null ? "" : nodeListVisitSP[i].SelectSingleNode("spCPTcode").InnerText);
                spCPTName = (nodeListVisitSP[i].SelectSingleNode("spCPTname") == null ? "" : nodeListVisitSP[i].SelectSingleNode("spCPTname").InnerText);
            }
            if (!string.IsNullOrEmpty(spNotes) && !string.IsNullOrEmpty(sp.Trim()))
            {
                sp += string.Format("\\line {0}", spNotes.Replace("\n", " \\line "));
            }
            if (!string.IsNullOrEmpty(spNotes) && string.IsNullOrEmpty(sp.Trim()))
            {
                sp += spNotes.Replace("\n", " \\line ");
            }
            if (!string.IsNullOrEmpty(sp.Trim()))
            {
                Reportdata += @"\b\par Services Performed " + @"\b0 \line " + sp;
            }

            /****************** Services Performed - End *******************/

            /****************** Services Ordered - Start *******************/
            sp = "";
            spCPTCode = "";
            spCPTName = "";
            spQuantity = "";
            // The first visitSO element must exist, because ChildNodes is read from it without a
            // null check.
            XmlNodeList nodeListVisitSO = xDocinput.DocumentElement.SelectSingleNode("//visitSO").ChildNodes;
            for (i = 0; i < nodeListVisitSO.Count; i++)
            {
                spName = nodeListVisitSO[i].SelectSingleNode("soName").InnerText;
                spQuantity = nodeListVisitSO[i].SelectSingleNode("soQuantity").InnerText;
                spmodifiercode1 = nodeListVisitSO[i].SelectSingleNode("somodifiercode1").InnerText;
                spmodifiercode2 = nodeListVisitSO[i].SelectSingleNode("somodifiercode2").InnerText;
                spNotesValue = nodeListVisitSO[i].SelectSingleNode("soNotes").InnerText;

                sp = sp + string.Format("{0}", spName);
                if (!string.IsNullOrEmpty(spNotesValue))
                {
                    sp = sp + string.Format(" {0}", spNotesValue);
                }
                if (!string.IsNullOrEmpty(spQuantity))
                {
                    sp = sp + string.Format("\\line Qty: {0}", spQuantity);
                }
                if (!string.IsNullOrEmpty(spmodifiercode1))
                {
                    sp = sp + string.Format("; Modifier: {0}", spmodifiercode1);
                }
                if (!string.IsNullOrEmpty(spmodifiercode2))
                {
                    sp = sp + string.Format(", {0}", spmodifiercode2);
                }
                sp = sp + string.Format("{0}", "\\line ");

                spCPTCode = (nodeListVisitSO[i].SelectSingleNode("soCPTcode") == null ? "" : nodeListVisitSO[i].SelectSingleNode("soCPTcode").InnerText);
                spCPTName = (nodeListVisitSO[i].SelectSingleNode("soCPTname") == null ? "" : nodeListVisitSO[i].SelectSingleNode("soCPTname").InnerText);
            }
            if (!string.IsNullOrEmpty(soNotes) && !string.IsNullOrEmpty(sp.Trim()))
            {
                sp += string.Format("\\line {0}", soNotes.Replace("\n", " \\line "));
            }
            if (!string.IsNullOrEmpty(soNotes) && string.IsNullOrEmpty(sp.Trim()))
            {
                sp += soNotes.Replace("\n", " \\line ");
            }
            if (!string.IsNullOrEmpty(sp.Trim()))
            {
                Reportdata += @"\b\par Services Ordered " + @"\b0 \line " + sp;
            }

            /****************** Services Ordered - End *******************/

            /****************** Return Visit Plan - Start *******************/
            string returnVisitPlan = "";
            string returnNum = xDocinput.DocumentElement.SelectSingleNode("//visitPlan/returnNum").InnerText;
            string returnUnitType = xDocinput.DocumentElement.SelectSingleNode("//visitPlan/returnUnitID").InnerText;
            string returnPrnText = xDocinput.DocumentElement.SelectSingleNode("//visitPlan/prnText").InnerText;
            string returnSymptomText = xDocinput.DocumentElement.SelectSingleNode("//visitPlan/symptomText").InnerText;
            // The return plan is written only when returnNum is not blank. Unit codes 1 to 4
            // become Days, Weeks, Months or Years, and any other value is printed as it is. For
            // example, 2 and "2" give "Return Visit After 2 Weeks" followed by the prn and symptom
            // texts.
            if (!string.IsNullOrEmpty(returnNum.Trim()))
            {
                switch (returnUnitType.Trim())
                {
                    case "1":
                        returnUnitType = "Days";
                        break;
                    case "2":
                        returnUnitType = "Weeks";
                        break;
                    case "3":
                        returnUnitType = "Months";
                        break;
                    case "4":
                        returnUnitType = "Years";
                        break;
                }
                returnVisitPlan = string.Format(@"\b Return Visit After \b0 {0} {1} {2} {3}", returnNum, returnUnitType, returnPrnText, returnSymptomText);
                Reportdata += @"\b\par " + returnVisitPlan;
            }
            else
            {
                // When there is no return number, only the paragraph break is added, with
                // returnVisitPlan still empty.
                Reportdata += @"\b\par " + returnVisitPlan;
            }

            /****************** Return Visit Plan - End *******************/

            /****************** Plan - Start *******************/
            if (!string.IsNullOrEmpty(planComment.Trim()))
            {
                // The plan comment follows on a new line, with \cf0 setting the default text
                // colour and newlines turned into \line.
                Reportdata += @"\b\line Plan: \cf0 \b0 \line " + planComment.Replace("\n", " \\line ");
            }

            /****************** Exercise - Start *******************/
            XmlNodeList nodeListExercise = xDocinput.DocumentElement.SelectSingleNode("//visitExercise").ChildNodes;
            string exerciseList = "";
            string exercise = "";
            for (i = 0; i < nodeListExercise.Count; i++)
            {
                // Exercise names are joined with "; ", and the last separator is removed before
                // use.
                exerciseList = exerciseList + nodeListExercise[i].SelectSingleNode("excerciseName").InnerText + "; ";
            }
            if (!string.IsNullOrEmpty(exerciseList))
            {
                exerciseList = exerciseList.Remove(exerciseList.Length - 2, 2);
                string exerciseStyle = xDocinput.DocumentElement.SelectSingleNode("//visitPlan/excerciseStyleID").InnerText;
                // An exercise style of "1" prints "Recommended". Any other value prints
                // "Restricted To".
                exercise = string.Format("{0} {1}", exerciseStyle.Trim() == "1" ? "Recommended" : "Restricted To", exerciseList);
            }
            if (!string.IsNullOrEmpty(exercise))
            {
                Reportdata += @"\b\par Exercise: \b0 " + exercise;

            }

            /****************** Exercise - End *******************/

            /****************** Diet - Start *******************/

            XmlNodeList nodeListExerciseDiet = xDocinput.DocumentElement.SelectSingleNode("//visitDiet").ChildNodes;
            string dietList = "";
            for (i = 0; i < nodeListExerciseDiet.Count; i++)
            {
                dietList = dietList + nodeListExerciseDiet[i].SelectSingleNode("dietName").InnerText + "; ";
            }
            // Diet names are joined the same way and follow on a new line.
            if (!string.IsNullOrEmpty(dietList.Trim()))
            {
                dietList = dietList.Remove(dietList.Length - 2, 2);
                Reportdata += @"\b\line Diet: " + @"\b0 " + dietList;
            }
            /****************** Diet - End *******************/

            /****************** Referrals - Start *******************/
            XmlNodeList nodeListReferrals = xDocinput.DocumentElement.SelectSingleNode("//Referrals").ChildNodes;
            string referrals = string.Empty;
            for (i = 0; i < nodeListReferrals.Count; i++)
            {
                // Each referral is written as "Referred to: name", with ", (specialty)" added only
                // when a specialty element exists. Referrals are joined with no separator.
                referrals = referrals + "Referred to: " + nodeListReferrals[i].SelectSingleNode("referredName").InnerText;
                if (nodeListReferrals[i].SelectSingleNode("specialty") != null)
                {
                    referrals = referrals + ", (" + nodeListReferrals[i].SelectSingleNode("specialty").InnerText + ")";
                }
            }
            if (!string.IsNullOrEmpty(referrals))
            {
                Reportdata += @"\b\line Referrals: " + @"\b0 \line " + referrals;
            }
            /****************** Referrals - End *******************/

            /****************** Patient Instructions - Start *******************/
            if (!string.IsNullOrEmpty(patientInstruction.Trim()))
            {
                // Patient instructions come last before the signature, with newlines turned into
                // \line.
                Reportdata += @"\b\par Patient Instruction \b0 \line " + patientInstruction.Replace("\n", " \\line ");
            }
            /****************** Patient Instructions - End *******************/

            ProviderSignature providerSignature = null;
            string signatureUid = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/prosignatureuid").InnerText;
            // A signature lookup runs only when the id is neither empty nor the all-zero GUID
            // text. The id is trimmed before it is parsed.
            if (!string.IsNullOrEmpty(signatureUid) && signatureUid != "00000000-0000-0000-0000-000000000000")
            {
                providerSignature = new ProviderSignatureFactory(messageTransmission.Context).FindObject(new Guid(signatureUid.Trim()));
                if (providerSignature != null)
                {
                    byte[] photo = providerSignature.Signature;
                    // The stored signature bytes are decoded into an image and inserted as an RTF
                    // picture in a new paragraph.
                    Image rtfImage = byteArrayToImage(photo);
                    Reportdata += @"\par " + InsertImage(rtfImage);
                }
            }
            // The provider's name is printed instead whenever no signature record was loaded,
            // whether the id was missing or the lookup found nothing.
            if (providerSignature == null)
            {
                string firstname = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/provider/firstName").InnerText;
                string lastname = xDocinput.DocumentElement.SelectSingleNode("//visitDetails/provider/lastName").InnerText;
                Reportdata += @"\b0\par Provider: " + firstname + " " + lastname;
            }

            // Every square bracket in the assembled body, including brackets that came from the
            // message data, is turned into a parenthesis before the body goes into the template.
            Reportdata = Reportdata.Replace('[', '(');
            Reportdata = Reportdata.Replace(']', ')');

            // Every "<content>" marker in the template is replaced with the body. If there is no
            // marker, the template is returned unchanged.
            ReportdataCreated = ReportdataCreated.Replace("<content>", (String)Reportdata);

            return ReportdataCreated;
        }

        /// <summary>
        /// Builds the plain-text addendum note that Decode adds after a repeated note section.
        /// </summary>
        private string FormatAddendum(MessageTransmission messageTransmission, Guid who, DateTime when)
        {
            // An empty provider id, meaning no VisitComment child supplied modifiedByProvider,
            // produces no addendum text.
            if (who.Equals(Guid.Empty))
            {
                return "";
            }

            //  Get the provider's name
            StringBuilder builder = new StringBuilder();
            builder.Append(" (Addendum By '");
            // The provider is loaded as a Person through the transmission's Context. The note
            // reads " (Addendum By 'Full Name' time) ", with the time formatted by
            // dateFormatNumbersTime.
            PersonFactory personFactory = new PersonFactory(messageTransmission.Context);
            Person person = personFactory.FindObject(who);
            builder.Append(person.FullName);
            builder.Append("' ");
            builder.Append(when.ToString(dateFormatNumbersTime));
            builder.Append(") ");

            return builder.ToString();
        }


        private byte[] StrToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }

        /// <summary>
        /// Decodes image bytes through a stream and copies the result into a new Bitmap. An image
        /// made by Image.FromStream needs its stream to stay open, so the copy is what lets both
        /// the stream and the first image be disposed here.
        /// </summary>
        private Image byteArrayToImage(byte[] byteArrayIn)
        {

            using (MemoryStream ms = new MemoryStream(byteArrayIn))
            {
                using (Image streamImage = Image.FromStream(ms))
                {
                    Image returnImage = new Bitmap(streamImage);
                    return returnImage;
                }
            }
        }

        /// <summary>
        /// Returns the picture control words followed by the hex-encoded metafile data. The caller
        /// adds the result to the RTF body.
        /// </summary>
        public string InsertImage(Image _image)
        {
            StringBuilder _rtf = new StringBuilder();
            _rtf.Append(GetImagePrefix(_image));
            _rtf.Append(GetRtfImage(_image));
            return _rtf.ToString();
        }

        /// <summary>
        /// Create the first part of the RTF picture
        /// </summary>
        /// <param name="_image"></param>
        /// <returns></returns>
        private string GetImagePrefix(Image _image)
        {
            // The screen resolution is read from this control's graphics. The RichTextBox base
            // class supplies CreateGraphics, which the picture size calculations need.
            float dpiX;
            float dpiY;
            using (Graphics gr = this.CreateGraphics())
            {
                dpiX = gr.DpiX;
                dpiY = gr.DpiY;
            }

            StringBuilder _sbRtfPrefix = new StringBuilder();

            // \picw and \pich are in hundredths of a millimetre (2540 per inch), while the goal
            // sizes are in twips (1440 per inch). For example, a 300-pixel-wide image at 96 dpi is
            // 3.125 inches, giving picw 7938 and picwgoal 4500.
            int picw = (int)Math.Round((_image.Width / dpiX) * 2540);
            int pich = (int)Math.Round((_image.Height / dpiY) * 2540);
            int picwgoal = (int)Math.Round((_image.Width / dpiX) * 1440);
            int pichgoal = (int)Math.Round((_image.Height / dpiY) * 1440);

            // \wmetafile8 marks the data as a Windows metafile using mapping mode 8, the same mode
            // passed to GdipEmfToWmfBits in GetRtfImage.
            _sbRtfPrefix.Append(@"\pict\wmetafile8");
            _sbRtfPrefix.Append(@"\picw");
            _sbRtfPrefix.Append(picw);
            _sbRtfPrefix.Append(@"\pich");
            _sbRtfPrefix.Append(pich);
            _sbRtfPrefix.Append(@"\picwgoal");
            _sbRtfPrefix.Append(picwgoal);
            _sbRtfPrefix.Append(@"\pichgoal");
            _sbRtfPrefix.Append(pichgoal);
            _sbRtfPrefix.Append(" ");
            return _sbRtfPrefix.ToString();
        }

        /// <summary>
        /// Create the rich text for the picture
        /// </summary>
        /// <param name="_image"></param>
        /// <returns></returns>
        private string GetRtfImage(Image _image)
        {
            StringBuilder _sbBytes = null;
            MemoryStream _stream = null;
            Graphics _gfx = null;
            Metafile _metaFile = null;

            // Draws the image into an enhanced metafile tied to the screen device context,
            // converts it to Windows metafile bytes and returns them as hex text. The finally
            // block disposes the graphics, metafile and stream even if a step throws.
            try
            {
                _sbBytes = new StringBuilder();
                _stream = new MemoryStream();

                // get a graphics context
                using (_gfx = this.CreateGraphics())
                {
                    // Lets get a Windows handle to the device context used for drawing
                    IntPtr _hdc = _gfx.GetHdc();

                    // Next we create a MetaFile object from the current image. 
                    // First we'll create a new MetaFile from the GDI device context
                    _metaFile = new Metafile(_stream, _hdc);

                    // we need to release the GDI Device Context
                    _gfx.ReleaseHdc(_hdc);
                }

                // Get a Graphics context from the MetaFile
                using (_gfx = Graphics.FromImage(_metaFile))
                {
                    // instruct the graphics context to draw the supplied image at the specified location
                    _gfx.DrawImage(_image, new Rectangle(0, 0, _image.Width, _image.Height));
                }

                // first we get the handle to the Enhanced MetaFile
                IntPtr _hEmf = _metaFile.GetHenhmetafile();

                // Get the size needed for the WMF bits
                uint _bufferSize = GdipEmfToWmfBits(_hEmf,
                                                    0,
                                                    null,
                                                    8,
                                                    EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);

                // Create storage area for the WMF
                byte[] _buffer = new byte[_bufferSize];

                // Get the WMF bits
                uint _convertedSize = GdipEmfToWmfBits(_hEmf,
                                                        _bufferSize,
                                                        _buffer,
                                                        8,
                                                        EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);

                // release the Enhanced MetaFile handle taken above
                DeleteEnhMetaFile(_hEmf);


                // we now have the WMF bits we can convert them to a hex string 
                // RTF needs them as in hex format.
                for (int i = 0; i < _buffer.Length; i++)
                {
                    // Each byte becomes two uppercase hex digits, so a buffer of n bytes gives 2n
                    // characters of picture data.
                    _sbBytes.Append(string.Format("{0:X2}", _buffer[i]));
                }

                return _sbBytes.ToString();
            }
            finally
            {
                // throw away any metafile objects we were using to get to this point.
                if (_gfx != null)
                    _gfx.Dispose();

                if (_metaFile != null)
                    _metaFile.Dispose();

                if (_stream != null)
                    _stream.Close();
            }
        }

        #endregion

        #region IMessageTranslator Members

        public string GenerateAck(string input, bool error, string errorMessage, byte[] header, byte[] footer)
        {
            return "";
        }

        /// <summary>
        /// Turns a note into plain text through a throwaway RichTextBox. Text that already starts
        /// with an RTF header, or is empty, is loaded directly. Anything else is wrapped in a
        /// minimal RTF document first, so RTF control words inside it are still interpreted.
        /// </summary>
        private string ConvertRTFtoText(string rtf)
        {
            using (RichTextBox richTextBox = new RichTextBox())
            {
                if (rtf.StartsWith(@"{\rtf1") || String.IsNullOrEmpty(rtf))
                {
                    richTextBox.Rtf = rtf;
                }
                else
                {
                    //  Wrap it in a RTF template
                    richTextBox.Rtf = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Microsoft Sans Serif;}}  " +
                        @"\viewkind4\uc1\pard\f0\fs17 " + rtf + @"\par  }";
                }

                //  Weird quirk of the RichTextbox, empty text sometims has a newline in it which causes 
                //    all sorts of problems if it ends up in an XML element.
                if (richTextBox.Text == "  \n ")
                {
                    richTextBox.Text = "";
                }
                // Returns the control's plain text, in which paragraph breaks appear as "\n".
                // Decode later turns these back into \line control words.
                return richTextBox.Text;
            }
        }
    }
    #endregion
}
