/*
 * A WCF service contract for conciliation files: create one, fetch it, or list the transactions it
 * holds.
 */
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using System.ServiceModel;

namespace Evsatia.PagoService
{
    [ServiceContract]
    public interface ICSB57
    {
        [OperationContract]
        ConciliationFileResponse CreateFile(ConciliationFileRequest request);

        /// <summary>
        /// The file comes back as a bare byte array, so this reply carries no status or message
        /// fields.
        /// </summary>
        [OperationContract]
        byte[] GetFile(ConciliationGetFileRequest request);

        [OperationContract]
        TransactionListResponse GetTransactionsInFile(ConciliationGetFileRequest request);
    }
}
