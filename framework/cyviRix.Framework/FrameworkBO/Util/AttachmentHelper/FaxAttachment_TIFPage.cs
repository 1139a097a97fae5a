using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;

namespace FrameworkBO.Util.AttachmentHelper
{
    /// <summary>
    /// The pages of a TIFF attachment as images to fax, one per page (missing framework class, written from its
    /// callers).
    /// </summary>
    public class FaxAttachment_TIFPage
    {
        public FaxAttachment_TIFPage(IDBContext dbContext, Guid patientUid, string sender, Attachment attachment)
        {
            byte[] content = attachment.RawAttachment == null ? null : attachment.RawAttachment.AttachmentContent;
            if (content == null)
                return;
            using (Image tiff = Image.FromStream(new MemoryStream(content)))
            {
                FaxImage = new Image[tiff.GetFrameCount(FrameDimension.Page)];
                for (int page = 0; page < FaxImage.Length; page++)
                {
                    tiff.SelectActiveFrame(FrameDimension.Page, page);
                    FaxImage[page] = new Bitmap(tiff);
                }
            }
        }

        /// <summary>
        /// The pages, or null when the attachment has no content.
        /// </summary>
        public Image[] FaxImage { get; private set; }
    }
}
