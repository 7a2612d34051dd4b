/*
 * Reads and updates Transaction rows in EvsatiaPagoContext, opening a new context in every method.
 * The two list methods filter rows and convert each one with FillModel. MarkInProgress and
 * UnMarkInProgress move a single row between status 1000 and 1003 and save at once. Status 1003 is
 * the state that PrepareTransactionHandler refuses to reuse.
 */
using Evsatia.PagoDataLayer;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using PI.Utilities;
using System;
using System.Linq;

namespace Evsatia.PagoService.Logic
{
    public class TransactionHandler
    {
        public TransactionListResponse GetTransactionList(TransactionListRequest request)
        {
            TransactionListResponse result = new TransactionListResponse();
            using (EvsatiaPagoContext context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                string optContrato = request.Contrato;
                // Matches the account with or without a leading zero: a 7-character "0123456" also
                // matches "123456", any other value also matches "0" plus the value.
                if (request.Contrato.Length == 7 && request.Contrato.StartsWith("0"))
                {
                    optContrato = request.Contrato.Substring(1, 6);
                }
                else
                {
                    optContrato = @"0" + optContrato;
                }
                // Only status 1001 ("pagado") rows are returned. ToList runs the query first, so
                // FillModel works on loaded entities.
                context.Transactions.Where(x => (x.Account == request.Contrato || optContrato == x.Account) && x.Status == 1001).ToList().ForEach(x =>
                {
                    TransactionModel modelItem = FillModel(x);
                    result.Transactions.Add(modelItem);
                });
            }
            return result;
        }

        public TransactionListResponse GetTransactionByDateList(TransactionListByDateRequest request)
        {
            TransactionListResponse result = new TransactionListResponse();
            using (EvsatiaPagoContext context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                // In C# && binds tighter than ||. A row matches if it was created on Fecha's date
                // and never modified, or if it was modified on Fecha's date; only year, month and
                // day are compared. For example, a row created on day 3 and modified on day 5
                // appears for day 5 only. The results are ordered by CreatedDate.
                context.Transactions.Where(x =>
                                request.Fecha.Year == x.CreatedDate.Year && request.Fecha.Month == x.CreatedDate.Month && request.Fecha.Day == x.CreatedDate.Day && x.ModifiedDate == null ||
                                request.Fecha.Year == x.ModifiedDate.Value.Year && request.Fecha.Month == x.ModifiedDate.Value.Month && request.Fecha.Day == x.ModifiedDate.Value.Day).OrderBy(x => x.CreatedDate).ToList().ForEach(x =>
                                {
                                    TransactionModel modelItem = FillModel(x);
                                    result.Transactions.Add(modelItem);
                                });
            }
            return result;
        }

        public TransactionModel GetTransaction(Guid transactionId)
        {
            using (EvsatiaPagoContext context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                // No match returns null.
                Transaction transaction = context.Transactions.Where(x => x.TransactionId == transactionId).FirstOrDefault();
                return transaction == null ? null : FillModel(transaction);
            }
        }

        /// <summary>
        /// Succeeds only for a row still at 1000, and sets it to 1003. An unknown id or any other
        /// status returns code 9 with a fixed message and changes nothing.
        /// </summary>
        public PrepareTransactionResponse MarkInProgress(Guid transactionId)
        {
            PrepareTransactionResponse result = new PrepareTransactionResponse()
            {
                StatusMessage = Constants.INCOMPLETED, StatusCode = 9
            };
            using (EvsatiaPagoContext context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                Transaction transactionEntity = context.Transactions.Where(x => x.TransactionId == transactionId && x.Status == 1000).FirstOrDefault();
                if (transactionEntity != null)
                {
                    transactionEntity.Status = 1003;
                    context.SaveChanges();
                    result.StatusCode = 0;
                    result.StatusMessage = string.Empty;
                }
                else
                {
                    result = new PrepareTransactionResponse()
                    {
                        StatusMessage = "Transacción incorrecta vuelva intentar", StatusCode = 9
                    };
                }

                return result;
            }
        }

        /// <summary>
        /// This reverses MarkInProgress. It returns a 1003 row to 1000, so
        /// PrepareTransactionHandler can reuse the row again.
        /// </summary>
        public PrepareTransactionResponse UnMarkInProgress(Guid transactionId)
        {
            PrepareTransactionResponse result = new PrepareTransactionResponse()
            {
                StatusMessage = Constants.INCOMPLETED, StatusCode = 9
            };
            using (EvsatiaPagoContext context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                Transaction transactionEntity = context.Transactions.Where(x => x.TransactionId == transactionId && x.Status == 1003).FirstOrDefault();
                if (transactionEntity != null)
                {
                    transactionEntity.Status = 1000;
                    context.SaveChanges();
                    result.StatusCode = 0;
                    result.StatusMessage = string.Empty;
                }
                else
                {
                    result = new PrepareTransactionResponse()
                    {
                        StatusMessage = "Transacción incorrecta vuelva intentar", StatusCode = 9
                    };
                }

                return result;
            }
        }

        /// <summary>
        /// Copies the entity fields one to one, moving the FechaVencimineto column into
        /// FechaVencimiento.
        /// </summary>
        public static TransactionModel FillModel(Transaction transaction)
        {
            TransactionModel result = new TransactionModel();
            result.Account = transaction.Account;
            result.EvsatiaNativeId = transaction.EvsatiaNativeId;
            result.Agua = transaction.Agua;
            result.Amount = transaction.Amount;
            result.ClientDate = transaction.ClientDate;
            result.ClientId = transaction.ClientId;
            result.CreatedDate = transaction.CreatedDate;
            result.ModifiedDate = transaction.ModifiedDate;
            result.Rafaga = transaction.Rafaga;
            result.Saneamiento = transaction.Saneamiento;
            result.ServerDate = transaction.ServerDate;
            result.FechaVencimiento = transaction.FechaVencimineto;
            result.Nombre = transaction.Nombre;
            result.PeriodoAnio = transaction.PeriodoAnio;
            result.PeriodoMes = transaction.PeriodoMes;
            result.TransactionId = transaction.TransactionId;
            result.CargoAutorizacion = transaction.CargoAutorizacion;
            result.FolioMedioPago = transaction.FolioMedioPago;
            result.Status = transaction.Status;
            result.TransactionOrigin = transaction.TransactionOrigin;
            // Only 1000, 1001 and 1003 get a label, and any other status leaves StringStatus at
            // its default.
            switch (transaction.Status)
            {
                case 1000:
                    result.StringStatus = @"consulta";
                    break;
                case 1001:
                    result.StringStatus = @"pagado";
                    break;
                case 1003:
                    result.StringStatus = @"procesando";
                    break;
                default: break;
            }
            return result;
        }
    }
}
