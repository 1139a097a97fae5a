/*
 * Reports whether a named section is enabled for import, read from the include attribute in the
 * fieldmapping XML.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using cyviRix.Prm.BusinessObject;


namespace cyviRix.Framework.InterfaceEngine.MessageAssemblies
{
    public partial class CCDABatchImport : ProcessorMessageBase, IInterfaceProcessor
    {
        public bool CheckIfSectionIncluded(String field)
        {
            if (fieldmapping != null)
            {
                // Takes the first section at any depth whose name matches exactly; later
                // duplicates are ignored.
                XElement sectionEl = fieldmapping.Descendants("section")
                .FirstOrDefault(el => el.Attribute("name") != null &&
                el.Attribute("name").Value == field);
                if (sectionEl != null){
                    if (sectionEl.Attribute("include") != null)
                    {
                        String includeElement = sectionEl.Attribute("include").Value;
                        // Case-insensitive substring test, so "true" or "True " both count as
                        // included.
                        if (includeElement.ToUpper().Contains("TRUE"))
                            return true;
                    }
                }
            }
            // Null mapping, unmatched name or missing include all give false.
            return false;
        }
    }
}
