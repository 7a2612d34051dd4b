/*
 * A WCF service contract for the payment flow. It covers balancing an account, preparing and
 * applying a transaction, and querying transactions one at a time, as a list or by date. It also
 * validates a contract and sets or clears an in-progress mark.
 */
using System.ServiceModel;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;

namespace Evsatia.PagoService
{
    [ServiceContract]
    public interface IPagoService
    {
        [OperationContract]
        BalanceAccountResponse BalanceAccount(BalanceAccountRequest request);

        [OperationContract]
        PrepareTransactionResponse PrepareTransaction(PrepareTransactionRequest request);

        [OperationContract]
        ApplyTransactionResponse ApplyTransaction(ApplyTransactionRequest request);

        [OperationContract]
        TransactionListResponse TransactionList(TransactionListRequest request);

        [OperationContract]
        GetTransactionResponse GetTransaction(GetTransactionRequest request);

        /// <summary>
        /// WCF takes operation names from the method names by default, so renaming validContract or
        /// the other members changes what clients call.
        /// </summary>
        [OperationContract]
        ValidContractResponse validContract(ValidContractRequest request);

        /// <summary>
        /// MarkInProgess and UnMarkInProgess reuse the prepare-transaction request and response
        /// types, so the mark is addressed with the same data as a prepared transaction.
        /// </summary>
        [OperationContract]
        PrepareTransactionResponse MarkInProgess(PrepareTransactionRequest request);

        [OperationContract]
        PrepareTransactionResponse UnMarkInProgess(PrepareTransactionRequest request);

        [OperationContract]
        TransactionListResponse TransactionListByDate(TransactionListByDateRequest request);
    }
}
