using System;
using cyviRix.Framework.Interfaces;
using cyviRix.Prm.BusinessObject;
using Neo.Core;

namespace cyviRix.Framework.InterfaceEngine.DralanoVault
{
    /// <summary>
    /// Base of the download processors (lost with the rest of this folder; written from its callers and
    /// subclasses): loads the TransmissionData row, lets HandleProcessDownload consume it and saves what it changed.
    /// </summary>
    public class GenericCorepointDownloadProcessor : ICorepointDownloadProcessor
    {
        public virtual void ProcessDownload(IDBContext dbContext, Guid transmissionDataUid)
        {
            using (ObjectContext oc = dbContext.GetObjectContext("GenericCorepointDownloadProcessor.ProcessDownload", true))
            {
                TransmissionData transData = new TransmissionDataFactory(oc).FindObject(transmissionDataUid);
                if (transData == null)
                    throw new ProcessingException("No TransmissionData with TransmissionDataUid = " + transmissionDataUid);

                HandleProcessDownload(oc, transData);
                oc.SaveChanges();
            }
        }

        /// <summary>
        /// A download's own processing; the generic processor takes the download as it is.
        /// </summary>
        protected virtual void HandleProcessDownload(ObjectContext oc, TransmissionData transData)
        {
        }
    }
}
