/*
 * Drives a hosted IPagoService end to end, one fresh contract per test: a balance lookup prepares
 * a transaction, which can then be locked, unlocked or paid, and afterwards shows up in the
 * lookups. Other tests check contract and meter validation and the balance refusals that rows in
 * v_cortados and v_impagadas cause, some of them with a ConfigDictionaries switch set to '0'.
 * Status 0 means success and 9 a refusal, with the reason in StatusMessage. Pay only works on a
 * response from Balance, because it needs the prepared transaction id.
 */
using System;
using System.Linq;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Xunit;
using static Evsatia.PagoService.Tests.Hosted;

namespace Evsatia.PagoService.Tests
{
    public class PagoServiceTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own app header,
        /// and WrongAppPassword_IsRefused can change its password without affecting the others.
        /// </summary>
        private readonly IPagoService service = Service<IPagoService>("PagoService");
        private readonly AuthHeader app = NewApp();

        /// <summary>
        /// Each call sends a new ClientTransactionId, yet the tests expect repeated calls for one
        /// contract to return the same prepared EvsatiaTransactionId.
        /// </summary>
        private BalanceAccountResponse Balance(string contract)
        {
            return service.BalanceAccount(new BalanceAccountRequest { AuthHeader = app, Account = contract, ClientTransactionId = Guid.NewGuid() });
        }

        /// <summary>
        /// Reads the prepared transaction first so the payment carries the ClientId stored when it
        /// was prepared, not a new Guid. CargoAutorizacion is "AUT" plus the account, so later
        /// asserts can find the contract in the payment's authorization.
        /// </summary>
        private ApplyTransactionResponse Pay(BalanceAccountResponse balance)
        {
            return service.ApplyTransaction(new ApplyTransactionRequest
            {
                AuthHeader = app,
                ClientTransactionId = service.GetTransaction(new GetTransactionRequest { AuthHeader = app, EvsatiaNativeId = balance.PrepareTransactionData.EvsatiaTransactionId }).Transaction.ClientId,
                EvsatiaTransactionId = balance.PrepareTransactionData.EvsatiaTransactionId,
                ClientTransactionDate = DateTime.Today,
                CargoAutorizacion = "AUT" + balance.Account,
                FolioMedioPago = "F1",
                TransactionOrigin = "tests"
            });
        }

        /// <summary>
        /// Runs the check with the configured validation turned off, then turns it on again.
        /// </summary>
        private static void WithValidationOff(string key, Action check)
        {
            // Sets the switch to '0' before the check, and the finally block always sets it back
            // to '1', even when an assertion throws, so a failing test does not leave the
            // validation off for other tests.
            Own("UPDATE ConfigDictionaries SET Value = '0' WHERE Key = @p0", key);
            try
            {
                check();
            }
            finally
            {
                Own("UPDATE ConfigDictionaries SET Value = '1' WHERE Key = @p0", key);
            }
        }

        [Fact]
        public void BalanceAccount_ReadsTheRafagasAndPreparesOneTransaction()
        {
            // The two figures read as cents in the asserts below: 12050 becomes Agua 120.50, 3025
            // becomes Saneamiento 30.25, and Amount is their sum, 150.75.
            var contract = PayableContract(12050, 3025);

            var balance = Balance(contract);

            Assert.Equal(0, balance.StatusCode);
            Assert.Equal(contract, balance.Account);
            Assert.Equal(120.50m, balance.Agua);
            Assert.Equal(30.25m, balance.Saneamiento);
            Assert.Equal(150.75m, balance.Amount);
            Assert.Equal("Ana Lopez", balance.Nombre);
            Assert.Equal(2026, balance.PeriodoAnio);
            Assert.Equal(11, balance.PeriodoMes);
            Assert.Equal(DateTime.Today.AddDays(10), balance.FechaVencimiento);
            // The reference names are compared in order and with their exact spelling as the
            // service returns them.
            Assert.Equal(new[] { "nombre", "facfecvto", "saneamineto", "Agua" }, balance.References.Select(x => x.Name));
            Assert.Equal(0, balance.PrepareTransactionData.StatusCode);
            var prepared = service.GetTransaction(new GetTransactionRequest { AuthHeader = app, EvsatiaNativeId = balance.PrepareTransactionData.EvsatiaTransactionId }).Transaction;
            // 1000 is the status of a prepared, unpaid transaction; after ApplyTransaction it
            // becomes 1001.
            Assert.Equal(1000, prepared.Status);
            Assert.Equal(balance.Rafaga, prepared.Rafaga);
            // A second lookup must reuse the prepared transaction rather than create another one.
            Assert.Equal(balance.PrepareTransactionData.EvsatiaTransactionId, Balance(contract).PrepareTransactionData.EvsatiaTransactionId);
        }

        [Fact]
        public void WrongAppPassword_IsRefused()
        {
            var contract = PayableContract(1000, null);
            // The password is changed after the contract is created, so only the service call runs
            // with the bad credentials.
            app.Password = "wrong";

            var balance = Balance(contract);

            Assert.Equal(9, balance.StatusCode);
            Assert.Equal("Aplicación invalida", balance.StatusMessage);
        }

        [Fact]
        public void PrepareTransaction_PreparesTheBalancesRafaga()
        {
            var contract = PayableContract(5000, null);
            var request = new PrepareTransactionRequest { AuthHeader = app, Account = contract, ClientTransactionId = Guid.NewGuid() };

            var prepared = service.PrepareTransaction(request);

            Assert.Equal(0, prepared.StatusCode);
            var transaction = service.GetTransaction(new GetTransactionRequest { AuthHeader = app, EvsatiaNativeId = prepared.EvsatiaTransactionId }).Transaction;
            Assert.Equal(request.ClientTransactionId, transaction.ClientId);
            Assert.Equal(50m, transaction.Amount);
            // A transaction prepared directly is the same one that a later balance lookup reports.
            Assert.Equal(prepared.EvsatiaTransactionId, Balance(contract).PrepareTransactionData.EvsatiaTransactionId);
        }

        [Fact]
        public void MarkInProgess_LocksThePreparedTransactionUntilUnmarked()
        {
            var contract = PayableContract(5000, null);
            var id = Balance(contract).PrepareTransactionData.EvsatiaTransactionId;
            // The prepared EvsatiaTransactionId goes in the ClientTransactionId field, and that is
            // how mark and unmark find the transaction here.
            var request = new PrepareTransactionRequest { AuthHeader = app, ClientTransactionId = id };

            Assert.Equal(0, service.MarkInProgess(request).StatusCode);
            // A second mark on a transaction that is already marked is refused, so the mark works
            // as a lock.
            var again = service.MarkInProgess(request);
            Assert.Equal(9, again.StatusCode);
            Assert.Equal("Transacción incorrecta vuelva intentar", again.StatusMessage);
            var locked = Balance(contract);
            Assert.Equal(9, locked.StatusCode);
            Assert.Equal("Recibo en proceso de pago", locked.StatusMessage);
            // While the lock is held, PrepareTransaction for the contract is refused with the same
            // message as BalanceAccount.
            Assert.Equal("Recibo en proceso de pago", service.PrepareTransaction(new PrepareTransactionRequest { AuthHeader = app, Account = contract, ClientTransactionId = Guid.NewGuid() }).StatusMessage);

            Assert.Equal(0, service.UnMarkInProgess(request).StatusCode);
            // After unmarking, the transaction is back in its "consulta" state and can be paid
            // again.
            Assert.Equal("consulta", service.GetTransaction(new GetTransactionRequest { AuthHeader = app, EvsatiaNativeId = id }).Transaction.StringStatus);
        }

        [Fact]
        public void ApplyTransaction_RecordsThePayment()
        {
            var contract = PayableContract(12050, 3025);
            var balance = Balance(contract);

            var applied = Pay(balance);

            Assert.Equal(0, applied.StatusCode);
            Assert.Equal("pago aplicado exitosamente", applied.StatusMessage);
            Assert.Equal(balance.PrepareTransactionData.EvsatiaTransactionId, applied.EvsatiaTransactionId);
            Assert.Equal(balance.Rafaga, applied.EvsatiaTransactionReference);
            // The reference display names, including the authorization at index 2, are checked in
            // this exact order.
            Assert.Equal(new[] { "Aguas", "Saneamiento", "Autorización", "Total" }, applied.References.Select(x => x.DisplayName));
            Assert.Equal("AUT" + contract, applied.References[2].Value);
            Assert.Equal(1001, applied.Transaction.Status);
            Assert.Equal("F1", applied.Transaction.FolioMedioPago);
            var paid = Balance(contract);
            Assert.Equal(9, paid.StatusCode);
            Assert.Equal("Recibo pagado", paid.StatusMessage);
            // Ids that match no prepared transaction give "Transacción incompleta" instead of an
            // exception.
            var unknown = service.ApplyTransaction(new ApplyTransactionRequest { AuthHeader = app, ClientTransactionId = Guid.NewGuid(), EvsatiaTransactionId = Guid.NewGuid() });
            Assert.Equal(9, unknown.StatusCode);
            Assert.Equal("Transacción incompleta", unknown.StatusMessage);
        }

        [Fact]
        public void Lookups_ListThePaidTransaction()
        {
            var contract = PayableContract(7000, null);
            var id = Pay(Balance(contract)).EvsatiaTransactionId;

            Assert.Contains(service.TransactionList(new TransactionListRequest { AuthHeader = app, Contrato = contract }).Transactions, x => x.TransactionId == id);
            // The contract with a leading zero still finds the same payment.
            Assert.Contains(service.TransactionList(new TransactionListRequest { AuthHeader = app, Contrato = "0" + contract }).Transactions, x => x.TransactionId == id);
            Assert.Contains(service.TransactionListByDate(new TransactionListByDateRequest { AuthHeader = app, Fecha = DateTime.Today }).Transactions, x => x.TransactionId == id);
            var transaction = service.GetTransaction(new GetTransactionRequest { AuthHeader = app, EvsatiaNativeId = id }).Transaction;
            Assert.Equal("pagado", transaction.StringStatus);
            Assert.Equal(70m, transaction.Amount);
            Assert.Equal("AUT" + contract, transaction.CargoAutorizacion);
            // An unknown id returns a response whose Transaction is null, not a refusal status.
            Assert.Null(service.GetTransaction(new GetTransactionRequest { AuthHeader = app, EvsatiaNativeId = Guid.NewGuid() }).Transaction);
        }

        [Fact]
        public void ValidContract_ChecksTheContractThenTheMeter()
        {
            var contract = PayableContract(1000, null);

            // validContract takes no AuthHeader; the meter number that matches this contract is
            // "M" followed by the contract.
            Assert.Equal(0, service.validContract(new ValidContractRequest { Account = contract, Consecutive = "M" + contract }).StatusCode);
            var wrongMeter = service.validContract(new ValidContractRequest { Account = contract, Consecutive = "X" });
            Assert.Equal(9, wrongMeter.StatusCode);
            Assert.Equal("Número de MEDIDOR incorrecto", wrongMeter.StatusMessage);
            // A new contract with no meter gets the contract message, so the contract is checked
            // before the meter.
            var unknown = service.validContract(new ValidContractRequest { Account = NewContract(), Consecutive = "M1" });
            Assert.Equal(9, unknown.StatusCode);
            Assert.Equal("Número de CONTRATO incorrecto", unknown.StatusMessage);
        }

        [Fact]
        public void BalanceAccount_RefusesACutContractWhileValidarCortadosIsOn()
        {
            var contract = PayableContract(1000, null);
            // A row in v_cortados marks the contract as cut, and that alone makes the lookup
            // refuse it.
            Ora("INSERT INTO v_cortados (CNTTNUM) VALUES (@p0)", contract);

            var refused = Balance(contract);

            Assert.Equal(9, refused.StatusCode);
            Assert.Equal("Recibo vencido, favor de pasar a ventanilla", refused.StatusMessage);
            // With ValidarCortados set to '0', the same cut contract gets a normal balance.
            WithValidationOff("ValidarCortados", () => Assert.Equal(0, Balance(contract).StatusCode));
        }

        [Fact]
        public void BalanceAccount_SendsContractsWithMoreThanThreeUnpaidInvoicesToTheOffices()
        {
            var contract = PayableContract(1000, null);
            // The loop adds three unpaid invoices on top of the contract's own unpaid row, the one
            // the al-corriente test deletes from v_impagadas.
            for (var i = 0; i < 3; i++)
            {
                Invoice(contract, 1, 1000);
            }

            // The check runs with ValidImpagadaMayorDos set to '0' and still expects the message
            // that sends the customer to the offices.
            WithValidationOff("ValidImpagadaMayorDos", () =>
            {
                var balance = Balance(contract);
                Assert.Equal(9, balance.StatusCode);
                Assert.Equal("Le invitamos a que acuda a las oficinas comerciales", balance.StatusMessage);
            });
        }

        [Fact]
        public void BalanceAccount_AnswersAlCorrienteWithoutUnpaidWaterInvoices()
        {
            var contract = PayableContract(1000, null);
            // Deleting every unpaid row for the contract leaves nothing to pay, so the lookup
            // answers with the al-corriente message instead of a balance.
            Ora("DELETE FROM v_impagadas WHERE FACCNTTNUM = @p0", contract);

            var balance = Balance(contract);

            Assert.Equal(9, balance.StatusCode);
            Assert.Equal("Contrato al corriente de pago", balance.StatusMessage);
            // With ValidImpagadas set to '0', the lookup gives the same al-corriente answer.
            WithValidationOff("ValidImpagadas", () =>
            {
                var unvalidated = Balance(contract);
                Assert.Equal(9, unvalidated.StatusCode);
                Assert.Equal("Contrato al corriente de pago", unvalidated.StatusMessage);
            });
        }
    }
}
