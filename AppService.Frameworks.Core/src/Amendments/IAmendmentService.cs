/*
 * Declares an operation that takes existing and amendment data with user and session details and
 * returns a string.
 */
using System;

namespace AppService.Frameworks.Core.Amendments
{
    public interface IAmendmentService
    {
        string AmendData(string existingData, string amendmentData, Guid userId, string userName, string sessionIdentifier, bool isVisitCompleted);
    }
}
