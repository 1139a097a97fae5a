using System;
using System.Text.RegularExpressions;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;
using TXTextControl;

namespace FrameworkBO.FormattingTemplates
{
    /// <summary>
    /// Fills a formatting template (ListFormattingTemplate.TemplateText) with a visit's data: each
    /// {Path} field is replaced by that property path of the visit, where "Visit.", "Patient." and
    /// "Person." start at the visit, its patient and the patient's person, and renders the result in
    /// a text control. (Missing framework class, written from its callers.)
    /// </summary>
    public class TemplateInterpreter
    {
        private static readonly Regex Field = new Regex(@"\{(\w+(?:\.\w+(?:\[\d+\])?)*)\}");

        /// <summary>
        /// Writes the filled template into the text control, replacing its text or after it; a field
        /// whose path has no value is removed or left as written.
        /// </summary>
        public void Interpret(ListFormattingTemplate template, Guid visitUid, PrmServerTextControl textControl, bool replaceText, bool removeEmptyFields)
        {
            Visit visit = new VisitFactory(template.Context).FindObject(visitUid);
            if (visit == null)
            {
                throw new ArgumentException("No visit with uid " + visitUid);
            }
            string text = Field.Replace(template.TemplateText ?? string.Empty, match =>
            {
                object value = visit.GetPropertyPath(VisitPath(match.Groups[1].Value), false);
                return value != null ? value.ToString() : removeEmptyFields ? string.Empty : match.Value;
            });
            textControl.Text = replaceText ? text : textControl.Text + text;
        }

        public string InterpretToText<T>(IDBContext dbContext, Guid visitUid, Guid templateUid) where T : PrmServerTextControl, new()
        {
            using (T textControl = Render<T>(dbContext, visitUid, templateUid))
            {
                return textControl.Text;
            }
        }

        /// <summary>
        /// The filled template as a PDF, with the header and footer lines when given.
        /// </summary>
        public byte[] InterpretToPDF<T>(IDBContext dbContext, Guid visitUid, Guid templateUid, string header = null, string footer = null) where T : PrmServerTextControl, new()
        {
            using (T textControl = Render<T>(dbContext, visitUid, templateUid))
            {
                textControl.Text = (header == null ? string.Empty : header + "\n") + textControl.Text + (footer == null ? string.Empty : "\n" + footer);
                byte[] pdf;
                textControl.Save(out pdf, BinaryStreamType.AdobePDF);
                return pdf;
            }
        }

        private T Render<T>(IDBContext dbContext, Guid visitUid, Guid templateUid) where T : PrmServerTextControl, new()
        {
            using (ObjectContext objectContext = dbContext.GetObjectContext("TemplateInterpreter"))
            {
                ListFormattingTemplate template = new ListFormattingTemplateFactory(objectContext).FindObject(templateUid);
                if (template == null)
                {
                    throw new ArgumentException("No formatting template with uid " + templateUid);
                }
                T textControl = new T();
                textControl.Create();
                Interpret(template, visitUid, textControl, true, true);
                return textControl;
            }
        }

        private static string VisitPath(string path)
        {
            if (path.StartsWith("Visit."))
                return path.Substring("Visit.".Length);
            if (path.StartsWith("Person."))
                return "Patient." + path;
            return path;
        }
    }
}
