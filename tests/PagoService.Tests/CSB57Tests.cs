/*
 * Runs the reconciliation service end to end over HTTP. Each test pays fresh contracts through the
 * payment service, asks for the files, and checks their fixed-width lines and the closing totals
 * line. CreateFile claims every pending transaction, so lines from other payments may be present,
 * and the checks therefore look up lines by ráfaga.
 */
using System;
using System.Linq;
using System.Text;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Xunit;
using static Evsatia.PagoService.Tests.Hosted;

namespace Evsatia.PagoService.Tests
{
    public class CSB57Tests
    {
        private readonly ICSB57 service = Service<ICSB57>("CSB57");
        /// <summary>
        /// xUnit builds the class once per test, so each test gets its own app.
        /// </summary>
        private readonly AuthHeader app = NewApp();

        /// <summary>
        /// Applies the payment of a fresh contract's balance and returns the balance.
        /// </summary>
        private BalanceAccountResponse Paid(int aguaCents, int? saneamientoCents)
        {
            var pago = Service<IPagoService>("PagoService");
            var clientId = Guid.NewGuid();
            var balance = pago.BalanceAccount(new BalanceAccountRequest { AuthHeader = app, Account = PayableContract(aguaCents, saneamientoCents), ClientTransactionId = clientId });
            pago.ApplyTransaction(new ApplyTransactionRequest { AuthHeader = app, ClientTransactionId = clientId, EvsatiaTransactionId = balance.PrepareTransactionData.EvsatiaTransactionId, ClientTransactionDate = DateTime.Today, CargoAutorizacion = "A" + balance.Account });
            return balance;
        }

        private static string[] Lines(byte[] file)
        {
            // Splitting on both characters and dropping empty entries gives one entry per line
            // whether the file ends its lines with CRLF or LF.
            return Encoding.UTF8.GetString(file).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The file's line for the ráfaga, after checking the closing line's count and total.
        /// </summary>
        private static string LineOf(byte[] file, string rafaga)
        {
            var lines = Lines(file);
            var body = lines.Take(lines.Length - 1).ToList();
            // Characters 40 to 51 hold the amount after the 40-character ráfaga. For example,
            // lines with 000000012050 and 000000008000 give a total of 20050, so the closing line
            // must be "TOTAL00000002" followed by "00000000020050".
            var total = body.Sum(x => long.Parse(x.Substring(40, 12)));
            Assert.Equal("TOTAL" + body.Count.ToString("D8") + total.ToString("D14"), lines.Last());
            return body.Single(x => x.StartsWith(rafaga));
        }

        [Fact]
        public void CreateFile_WritesTheWaterAndSanitationFilesOfPendingPayments()
        {
            // The second contract has no sanitation invoice, so it must be left out of the
            // sanitation file.
            var first = Paid(12050, 3025);
            var second = Paid(8000, null);

            var file = service.CreateFile(new ConciliationFileRequest { AuthHeader = app });

            Assert.Equal(0, file.StatusCode);
            Assert.NotEqual(Guid.Empty, file.FileId);
            // The date is today because ClientTransactionDate was set to today.
            Assert.Equal(first.Rafaga.PadRight(40) + "000000012050" + DateTime.Today.ToString("yyyyMMdd") + ("A" + first.Account).PadRight(20), LineOf(file.FileData, first.Rafaga));
            Assert.Contains("000000008000", LineOf(file.FileData, second.Rafaga));
            Assert.Contains("000000003025", LineOf(file.FileDataSaneamiento, first.RafagaSaneamiento));
            Assert.DoesNotContain(Lines(file.FileDataSaneamiento), x => x.StartsWith(second.Rafaga));
            // The first call stamped every pending transaction with its FileId, so nothing is left
            // for this call.
            Assert.Equal("No hay transacciones pendientes", service.CreateFile(new ConciliationFileRequest { AuthHeader = app }).StatusMessage);
            app.Password = "wrong";
            Assert.Equal("Aplicación invalida", service.CreateFile(new ConciliationFileRequest { AuthHeader = app }).StatusMessage);
        }

        [Fact]
        public void GetFile_ReturnsTheSameFileAndItsTransactions()
        {
            var first = Paid(4000, 1500);
            var second = Paid(6000, 2500);
            var file = service.CreateFile(new ConciliationFileRequest { AuthHeader = app });

            // Both files come back byte for byte under the same process id.
            Assert.Equal(file.FileData, service.GetFile(new ConciliationGetFileRequest { AuthHeader = app, ProcessId = file.FileId, Aguas = true }));
            Assert.Equal(file.FileDataSaneamiento, service.GetFile(new ConciliationGetFileRequest { AuthHeader = app, ProcessId = file.FileId, Aguas = false }));
            var transactions = service.GetTransactionsInFile(new ConciliationGetFileRequest { AuthHeader = app, ProcessId = file.FileId }).Transactions;
            Assert.Contains(transactions, x => x.Rafaga == first.Rafaga);
            Assert.Contains(transactions, x => x.Rafaga == second.Rafaga);
        }
    }
}
