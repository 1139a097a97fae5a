using System;

namespace FrameworkBO.Util.Cat1Config
{
    /// <summary>
    /// What a Cat1DocumentCreator is asked to write (missing framework class, written from its callers):
    /// the document type, its purpose, and the patient and visit it is about.
    /// </summary>
    public class Cat1DocumentCreationArguments
    {
        public Cat1DocumentCreationArguments(Guid documentTypeUid, string purpose, bool isCcda, bool includeEncounter)
        {
            DocumentTypeUid = documentTypeUid;
            Purpose = purpose;
            IsCcda = isCcda;
            IncludeEncounter = includeEncounter;
        }

        public Guid DocumentTypeUid { get; private set; }

        public string Purpose { get; private set; }

        /// <summary>A C-CDA CCD header, else a QRDA Category I one.</summary>
        public bool IsCcda { get; private set; }

        /// <summary>Write the visit as the document's encompassing encounter.</summary>
        public bool IncludeEncounter { get; private set; }

        public Guid CdaSectionUid { get; set; }

        public Guid PatientUid { get; set; }

        public Guid VisitUid { get; set; }
    }
}
