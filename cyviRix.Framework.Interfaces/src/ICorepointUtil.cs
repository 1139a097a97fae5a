/*
 * Contract for outgoing messages: one call returns a Guid for a reporting transmission, the other
 * sends a RequestDto with an HTTP client cache key and yields the response.
 */
using AppService.Core.Models.NotificationService;
using Neo.Core;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace cyviRix.Framework.Interfaces
{
    public interface ICorepointUtil
    {
        Guid CallCorepointSyncForReportingInterface(IDBContext dbContext, string transmissionType,
            string outgoingMsg);

        Task<HttpResponseMessage> SendCorepointMessage(RequestDto request, ObjectContext oc,
            string httpClientCacheKey);

    }
}
