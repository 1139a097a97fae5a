using System;
using System.Xml.Linq;
using FrameworkBO.Util.Cat1Config;
using Neo.Core;
using cyviRix.Prm.BusinessObject;

namespace PQRSUtil.Cat1
{
    /// <summary>
    /// A plain stand-in for the product's CDA/QRDA document library, which is not rebuilt: it writes a CDA
    /// document (C-CDA CCD or QRDA Category I header) for a patient and visit with only the header (the patient's
    /// identifiers, name, gender and birth date), the visit as encompassing encounter and one empty section.
    /// </summary>
    public class Cat1DocumentCreator
    {
        private static readonly XNamespace v3 = "urn:hl7-org:v3";

        public Cat1GeneratedDocument GenerateCat1Document(ObjectContext objectContext, Cat1DocumentCreationArguments arguments, string measureSetName)
        {
            // Errors stays empty on success. When the patient is not found, Document stays empty
            // and Errors names the uid.
            Cat1GeneratedDocument result = new Cat1GeneratedDocument { Document = string.Empty, Errors = string.Empty };
            Patient patient = new PatientFactory(objectContext).FindObject(arguments.PatientUid);
            if (patient == null)
            {
                result.Errors = "Patient not found: " + arguments.PatientUid;
                return result;
            }
            Person person = patient.Person;
            // Guid.Empty means no visit. A uid that finds nothing also gives null, and the
            // encounter is then left out.
            Visit visit = arguments.VisitUid == Guid.Empty ? null : new VisitFactory(objectContext).FindObject(arguments.VisitUid);

            XElement patientRole = new XElement(v3 + "patientRole",
                new XElement(v3 + "id", new XAttribute("root", patient.PersonUid.ToString()), new XAttribute("extension", patient.ExternalID ?? string.Empty)),
                new XElement(v3 + "patient",
                    new XElement(v3 + "name", new XElement(v3 + "given", person.FirstName), new XElement(v3 + "family", person.LastName)),
                    new XElement(v3 + "administrativeGenderCode", new XAttribute("code", person.Gender != null ? person.Gender.ANSICode ?? "UN" : "UN"), new XAttribute("codeSystem", "2.16.840.1.113883.5.1")),
                    new XElement(v3 + "birthTime", new XAttribute("value", person.Birthdate.ToString("yyyyMMdd")))));

            XElement document = new XElement(v3 + "ClinicalDocument",
                new XElement(v3 + "realmCode", new XAttribute("code", "US")),
                new XElement(v3 + "typeId", new XAttribute("root", "2.16.840.1.113883.1.3"), new XAttribute("extension", "POCD_HD000040")),
                new XElement(v3 + "templateId", new XAttribute("root", arguments.IsCcda ? "2.16.840.1.113883.10.20.22.1.2" : "2.16.840.1.113883.10.20.24.1.1")),
                new XElement(v3 + "id", new XAttribute("root", Guid.NewGuid().ToString())),
                new XElement(v3 + "code", new XAttribute("code", arguments.IsCcda ? "34133-9" : "55182-0"), new XAttribute("codeSystem", "2.16.840.1.113883.6.1")),
                new XElement(v3 + "title", arguments.Purpose),
                new XElement(v3 + "effectiveTime", new XAttribute("value", DateTime.Now.ToString("yyyyMMddHHmmss"))),
                new XElement(v3 + "recordTarget", patientRole));
            // The encounter is written only when it is asked for and the visit was found.
            if (arguments.IncludeEncounter && visit != null)
            {
                document.Add(new XElement(v3 + "componentOf", new XElement(v3 + "encompassingEncounter",
                    new XElement(v3 + "id", new XAttribute("root", visit.VisitUid.ToString())),
                    new XElement(v3 + "effectiveTime", new XElement(v3 + "low", new XAttribute("value", visit.VisitDate.ToString("yyyyMMddHHmmss")))))));
            }
            document.Add(new XElement(v3 + "component", new XElement(v3 + "structuredBody",
                new XElement(v3 + "component", new XElement(v3 + "section",
                    new XElement(v3 + "id", new XAttribute("root", arguments.CdaSectionUid.ToString())),
                    new XElement(v3 + "title", measureSetName))))));
            // The document is written on one line, without indentation whitespace.
            result.Document = document.ToString(SaveOptions.DisableFormatting);
            return result;
        }
    }
}
