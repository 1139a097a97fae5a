using System;
using System.Drawing;
using System.IO;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace FrameworkBO.Util.AttachmentHelper
{
    /// <summary>
    /// An ink attachment as one image to fax (missing framework class, written from its callers). The attachment's
    /// stored picture is read as an image; strokes kept only in Microsoft Ink's own format can't be drawn without the
    /// Tablet PC SDK, and such content fails to load.
    /// </summary>
    public class FaxAttachment_Ink
    {
        public FaxAttachment_Ink(IDBContext dbContext, Guid attachmentUid, Guid patientUid, string sender)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("FaxAttachment_Ink", true))
            {
                Attachment attachment = new AttachmentFactory(oc).FindObject(attachmentUid);
                FaxImage = new Bitmap(new MemoryStream(attachment.RawAttachment.AttachmentContent));
            }
        }

        public Image FaxImage { get; private set; }
    }
}
