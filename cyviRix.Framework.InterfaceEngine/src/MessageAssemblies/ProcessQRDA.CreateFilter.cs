/*
 * Builds a new report list filter for one quality measure, identified by a CMS number, inside the
 * given ObjectContext. It fills two XML payloads on the filter. ReportParameters is a root element
 * of name/value "var" entries, and Criteria is a string of "Control" elements that pre-set the
 * report's input controls. It looks up an active CQM version record by the class's cqmVersion
 * value and a measure record by the CMS number, and copies their uid and name into both payloads
 * when found. It then creates a security user group object that grants execute permission on the
 * filter. The method itself calls no save.
 */
using System;
using System.ServiceModel;
using System.Xml.Linq;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.BusinessObject.Lookup;
using Neo;
using Neo.Core;
using Neo.Framework.Data;
using Neo.Object;
using Neo.SqlClient;

namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
	public partial class ProcessQRDA : CCDABatchImport, IInterfaceProcessor
	{
		
        /// <summary>
        /// provider and provider.Person must be non-null, because PersonUid and FullName are read
        /// with no check. practiceName must also be non-null, since the XAttribute constructor
        /// throws ArgumentNullException on a null value.
        /// </summary>
        private void CreateFilter(ObjectContext objectContext, string practiceName, Provider provider, string CMSNumber)
        {
            var listFilterFactory = new ListFilterFactory(objectContext);
            var filter = listFilterFactory.CreateObject();
            
            // The same CMS number serves as both the filter's display name and its external key.
            filter.Name = CMSNumber;
            filter.ExternalID = CMSNumber;
            filter.Type = "ReportFilter_153cab39-18ff-416b-bd31-178f92fc23ff";
            // Kept equal to the Value of the textMaxRows control added to Criteria below.
            filter.MaxRows = 100;
            filter.AllowMaintenance = true;
            filter.HasSecurity = true;
            filter.SecurityGroupUid = Guid.Parse("C6BC91BD-C909-4193-813E-B20EFB696F2E");

            var rptRoot = new XElement("root");

            rptRoot.Add(new XElement("var", new XAttribute("name", "PracticeName"), new XAttribute("value", practiceName)));

            // The CQM version lookup returns the first active row named cqmVersion, or null. On
            // null, the version entries below are left out.
            var cqmVersionRecord = new ListUserDefinedDataFactory(objectContext).FindFirst("Name = {0} AND Inactive = 0",
                cqmVersion);

            // With no version record, the CQMVersionUid and CQMVersion vars are absent entirely,
            // rather than present with empty values like the vars that follow.
            if (cqmVersionRecord != null)
            {
                rptRoot.Add(new XElement("var", new XAttribute("name", "CQMVersionUid"), new XAttribute("value", cqmVersionRecord.UserDefinedDataUid)));
                rptRoot.Add(new XElement("var", new XAttribute("name", "CQMVersion"), new XAttribute("value", cqmVersionRecord.Name)));
            }

            // These vars are written with empty values, so each parameter name still appears in
            // ReportParameters.
            rptRoot.Add(new XElement("var", new XAttribute("name", "DocumentBatchUid"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "DocumentBatch"), new XAttribute("value", "")));
            // Matches the CMSProgram radio group in Criteria, where only the Individual option is
            // set to true.
            rptRoot.Add(new XElement("var", new XAttribute("name", "CMSProgram"), new XAttribute("value", "PQRS_MU_INDIVIDUAL")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "PatProgramUid"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "PatProgram"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "PayerUid"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "Payer"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "ProviderUid"), new XAttribute("value", provider.PersonUid)));
            rptRoot.Add(new XElement("var", new XAttribute("name", "Provider"), new XAttribute("value", provider.Person.FullName)));
            // Matches the ProviderOption radio group in Criteria, where only the Rendering
            // Provider option is set to true.
            rptRoot.Add(new XElement("var", new XAttribute("name", "ProviderOption"), new XAttribute("value", "Rendering")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "MUII_ListTimespanUid"), new XAttribute("value", cyviRix.Prm.BusinessObject.SystemGuid.ListTimespanCustomDates)));
            // Looks up the measure by CMS number. If nothing is found, the MeasureUid and Measure
            // vars are omitted.
            var cqmRecord = new ListCQMFactory(objectContext).FindFirst("CMS = {0} ", CMSNumber);

            if (cqmRecord != null)
            {
                rptRoot.Add(new XElement("var", new XAttribute("name", "MeasureUid"), new XAttribute("value", cqmRecord.CQMUid)));
                rptRoot.Add(new XElement("var", new XAttribute("name", "Measure"), new XAttribute("value", cqmRecord.Name)));
            }

            rptRoot.Add(new XElement("var", new XAttribute("name", "FinancialCenterUid"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "FinancialCenter"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "ServiceSiteUid"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "ServiceSite"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "IncludeTestPatient"), new XAttribute("value", "False")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "IncludeInactivePatients"), new XAttribute("value", "False")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "ExcludePatientStatusUid"), new XAttribute("value", "")));
            rptRoot.Add(new XElement("var", new XAttribute("name", "ExcludePatientStatus"), new XAttribute("value", "")));



            // XElement.ToString() writes the indented form of the root and all its var children.
            filter.ReportParameters = rptRoot.ToString();
            
            // Criteria is built by concatenating several top-level Control elements, some from
            // XElement.ToString() and some from verbatim literals. The result is an XML fragment,
            // not a single-rooted document.
            string Controlstring = "";

            Controlstring += new XElement("Control", new XAttribute("Name", "textMaxRows"), new XAttribute("ControlType", "PrmNumericUpDown"), new XAttribute("Value", 100)).ToString();

            // Guid and Value are added only when the version record exists. SetAttributeValue
            // appends new attributes in call order, so the serialized attribute order follows
            // these calls.
            var cqmVersionControl = new XElement("Control", new XAttribute("Name", "CQMVersion"), new XAttribute("ControlType", "UserDefinedFindControlRunTime"));

            
            if (cqmVersionRecord != null)
            {
                cqmVersionControl.SetAttributeValue("Guid", cqmVersionRecord.UserDefinedDataUid);
                cqmVersionControl.SetAttributeValue("Value", cqmVersionRecord.Name);
            }

            cqmVersionControl.SetAttributeValue("Tag", "");
            cqmVersionControl.SetAttributeValue("ForeignKeyIndex", "0");
            cqmVersionControl.SetAttributeValue("ForeignKeyUid", "");
            cqmVersionControl.SetAttributeValue("FindTableUid", "6B1C9075-8F9D-4F88-AC9A-93DC293FD8E6");
            // SetAttributeValue with a null value adds no attribute, so ExternalID is missing from
            // this control when no version record was found.
            cqmVersionControl.SetAttributeValue("ExternalID", cqmVersionRecord?.Name);
            cqmVersionControl.SetAttributeValue("Label", "");
            Controlstring += cqmVersionControl.ToString();
            // The line breaks and spaces inside this verbatim string become part of Criteria. It
            // holds the DocumentBatchUid control, the CMSProgram radio group followed by its three
            // options, and the PatProgram and PayerUid controls, all with empty selections.
            Controlstring += @"<Control Name=""DocumentBatchUid"" ControlType=""UserDefinedFindControlRunTime"" Guid="""" Value="""" Tag="""" ForeignKeyIndex="""" ForeignKeyUid="""" FindTableUid=""60b9bdca-344f-4d03-b240-8ae5d25142cd"" ExternalId="""" Label="""" />
        <Control Name = ""CMSProgram"" ControlType = ""UserDefinedRadioButtonControlRunTime"" />
           <Control Name = ""CMSProgram_PQRS Meaningful Use Individual"" ControlType = ""PrmRadioButton"" Value = ""true"" Label = ""Individual Reporting"" Display = ""false"" />
                    <Control Name = ""CMSProgram_PQRS Meaningful Use Group (GPRO)"" ControlType = ""PrmRadioButton"" Value = ""false"" Label = ""Group Reporting"" Display = ""false"" />
                                      <Control Name = ""CMSProgram_CPC"" ControlType = ""PrmRadioButton"" Value = ""false"" Label = ""CPC"" Display = ""false"" />
                                               <Control Name = ""PatProgram"" ControlType = ""UserDefinedFindControlRunTime"" Guid = """" Value = """" Tag = """" ForeignKeyIndex = """" ForeignKeyUid = """" FindTableUid = ""7fe26214-3851-481e-9a90-8844664de96d"" ExternalId = """" Label = """" />
                                                                  <Control Name = ""PayerUid"" ControlType = ""UserDefinedFindControlRunTime"" Guid = """" Value = """" Tag = """" ForeignKeyIndex = """" ForeignKeyUid = """" FindTableUid = ""bb923aeb-3ba5-428c-9acb-2f36c5f711ba"" ExternalId = """" Label = """" /> ";


            // Pre-selects the provider with the same uid and full name written to the ProviderUid
            // and Provider vars.
            Controlstring += new XElement("Control", new XAttribute("Name", "ProviderUid"), new XAttribute("ControlType", "UserDefinedFindControlRunTime"), new XAttribute("Guid", provider.PersonUid), new XAttribute("Value", provider.Person.FullName), new XAttribute("Tag", ""), new XAttribute("ForeignKeyIndex", "0"), new XAttribute("ForeignKeyUid", ""), new XAttribute("FindTableUid", "a9f8b8cd-9ff4-4dc7-8c52-40ccb1b89b66"), new XAttribute("ExternalId", ""), new XAttribute("Label", "")).ToString();

            // A radio group control followed by its two option controls. Only the Rendering
            // Provider option is true.
            Controlstring += @"<Control Name=""ProviderOption"" ControlType=""UserDefinedRadioButtonControlRunTime"" />
<Control Name = ""ProviderOption_Billing Provider"" ControlType = ""PrmRadioButton"" Value = ""false"" Label = ""Billing Provider"" Display = ""false"" />
         <Control Name = ""ProviderOption_Rendering Provider"" ControlType = ""PrmRadioButton"" Value = ""true"" Label = ""Rendering Provider"" Display = ""false"" /> ";

            // The timespan control carries fixed StartDate, EndDate and Uid attributes written
            // directly in the string.
            Controlstring += @"<Control Name=""MUII"" ControlType=""UserDefinedTimespanControlRunTime"" StartDate=""1/1/2023"" EndDate=""12/31/2023"" Uid=""B657552D-872A-4E05-B76A-298754F56ECD""  description="""" />";

			// Guid and Value are set only when the measure record was found. Otherwise the control
			// keeps just its name, type and the fixed attributes below.
			var cqmControlElement = new XElement("Control", new XAttribute("Name", "MeasureUid"), new XAttribute("ControlType", "UserDefinedFindControlRunTime"));

            if (cqmRecord != null)
            {
                cqmControlElement.SetAttributeValue("Guid", cqmRecord.CQMUid);
                cqmControlElement.SetAttributeValue("Value", cqmRecord.Name);
            }

            cqmControlElement.SetAttributeValue("Tag", "");
            cqmControlElement.SetAttributeValue("ForeignKeyIndex", "0");
            cqmControlElement.SetAttributeValue("ForeignKeyUid", "");
            cqmControlElement.SetAttributeValue("FindTableUid", "584466c0-567f-493c-94d3-92ede8b772be");
            // ExternalID here comes from cqmVersionRecord, not cqmRecord. It is therefore present
            // only when a version record exists, whatever the measure lookup returned.
            cqmControlElement.SetAttributeValue("ExternalID", cqmVersionRecord?.Name);
            cqmControlElement.SetAttributeValue("Label", "");

            Controlstring += cqmControlElement.ToString();

            // These controls close Criteria: FinancialCenter and ServiceSite with empty
            // selections, and IncludeTestPatient unchecked, in line with the "False" var in
            // ReportParameters.
            Controlstring += @"<Control Name = ""FinancialCenter"" ControlType = ""UserDefinedFindControlRunTime"" Guid = """" Value = """" Tag = """" ForeignKeyIndex = """" ForeignKeyUid = """" FindTableUid = ""2bba3a1a-7c06-450f-a9b8-109760f83df7"" ExternalId = """" Label = """" />
                   <Control Name = ""ServiceSite"" ControlType = ""UserDefinedFindControlRunTime"" Guid = """" Value = """" Tag = """" ForeignKeyIndex = """" ForeignKeyUid = """" FindTableUid = ""558ee4b7-7042-4e44-a82d-993c7d71cb84"" ExternalId = """" Label = """" />
                                      <Control Name = ""IncludeTestPatient"" ControlType = ""UserDefinedCheckBoxControlRunTime"" Value = ""false"" Label = ""Include Test Patient"" />";

            filter.Criteria = Controlstring;

            // This record links permission to the filter, so it must be created after the filter,
            // whose FilterUid it reads.
            var securityUserGroup = new SecurityUserGroupFactory(objectContext).CreateObject();
            securityUserGroup.SecurityUid = cyviRix.Prm.BusinessObject.SystemGuid.SecurityListFilterObjects;
            securityUserGroup.ObjectName = "listfilterobjects";
            securityUserGroup.ObjectUid = filter.FilterUid;
            securityUserGroup.UserGroupUid = cyviRix.Prm.BusinessObject.SystemGuid.Everyone;
            // The mask is built from the execute value alone, which gives the Everyone group
            // execute permission on this filter object.
            securityUserGroup.Permission = new SecurityMask(SecurityMask.SecurityMaskValues.ExecuteSecurityValue);
        }
    }

}
