/*
 * Creates or reuses a Transaction row in EvsatiaPagoContext, keyed by Rafaga. It combines the
 * request with amounts and names from a BalanceAccountResponse the caller already obtained.
 * PrepareTransaction checks the client transaction id and delegates to CreateTransaction, which
 * adds or updates the entity and saves once. The returned TransactionId is the id that
 * TransactionHandler.MarkInProgress later moves from status 1000 to 1003.
 */
using System;
using System.Linq;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoDataTypes.Extensions;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataLayer;
using PI.Utilities;

namespace Evsatia.PagoService.Logic
{
    public class PrepareTransactionHandler
    {
        public PrepareTransactionHandler()
        {
        }

        public PrepareTransactionResponse PrepareTransaction(PrepareTransactionRequest request, BalanceAccountResponse balanceResult)
        {
            var result = new PrepareTransactionResponse()
            {
                StatusCode = 9, StatusMessage = Constants.INCOMPLETED
            };

            if (request.ClientTransactionId.HasValidValue())
            {
                result.EvsatiaTransactionId = CreateTransaction(request, result, balanceResult);
                result.StatusCode = 0;
            }
            else
            {
                // A plain Exception carries INVALID_CLIENT, so no response object is returned in
                // this case.
                throw new Exception(Constants.INVALID_CLIENT);
            }
            return result;
        }

        private Guid CreateTransaction(PrepareTransactionRequest request, PrepareTransactionResponse response, BalanceAccountResponse balanceResult)
        {
            using (EvsatiaPagoContext context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                // Reusing a Rafaga returns the same TransactionId, so repeated preparation for one
                // Rafaga never creates a second row.
                Transaction transaction = context.Transactions.FirstOrDefault(x => x.Rafaga == request.Rafaga);
                if (transaction == null)
                {
                    transaction = new Transaction();
                    transaction.TransactionId = Guid.NewGuid();
                    transaction.Rafaga = request.Rafaga;
                    transaction.ClientId = request.ClientTransactionId.Value;
                    transaction.Account = request.Account;
                    // new Guid throws a FormatException when AppKey is not in GUID format, and
                    // nothing is saved in that case.
                    transaction.CreatedBy = new Guid(request.AuthHeader.AppKey);
                    transaction.CreatedDate = DateTime.Now;
                    // New rows start at 1000, which FillModel labels "consulta".
                    transaction.Status = 1000;
                    transaction.EvsatiaNativeId = balanceResult.Rafaga;
                    transaction.Agua = balanceResult.Agua;
                    transaction.Saneamiento = balanceResult.Saneamiento;
                    transaction.RafagaSaneamiento = balanceResult.RafagaSaneamiento;
                    // Amount is the sum of both parts. For example, Agua 120.50 and Saneamiento
                    // 30.25 give 150.75.
                    transaction.Amount = balanceResult.Agua + balanceResult.Saneamiento;
                    transaction.FechaVencimineto = request.FechaVencimiento;
                    transaction.Nombre = balanceResult.Nombre;
                    transaction.PeriodoAnio = balanceResult.PeriodoAnio;
                    transaction.PeriodoMes = balanceResult.PeriodoMes;
                    context.Transactions.Add(transaction);
                }
                else
                {
                    // Status 1001 ("pagado") and 1003 ("procesando") rows are rejected. Any other
                    // status only gets a new ClientId and modification stamp, and its amounts stay
                    // as first stored.
                    if (transaction.Status == 1001)
                    {
                        throw new PagoServiceException(Constants.RAFAGA_PAGADA);
                    }

                    if (transaction.Status == 1003)
                    {
                        throw new PagoServiceException(Constants.RAFAGA_ENPROCESO);
                    }

                    transaction.ClientId = request.ClientTransactionId.Value;
                    transaction.ModifiedBy = new Guid(request.AuthHeader.AppKey);
                    transaction.ModifiedDate = DateTime.Now;
                }
                context.SaveChanges();
                return transaction.TransactionId;
            }
        }
    }
}
