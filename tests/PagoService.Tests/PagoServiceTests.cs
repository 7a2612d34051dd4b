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
        private readonly IPagoService service = Service<IPagoService>("PagoService");
        private readonly AuthHeader app = NewApp();

        private BalanceAccountResponse Balance(string contract)
        {
            return service.BalanceAccount(new BalanceAccountRequest { AuthHeader = app, Account = contract, ClientTransactionId = Guid.NewGuid() });
        }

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

        [Fact]
        public void BalanceAccount_ReadsTheRafagasAndPreparesOneTransaction()
        {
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
            Assert.Equal(new[] { "nombre", "facfecvto", "saneamineto", "Agua" }, balance.References.Select(x => x.Name));
            Assert.Equal(0, balance.PrepareTransactionData.StatusCode);
            var prepared = service.GetTransaction(new GetTransactionRequest { AuthHeader = app, EvsatiaNativeId = balance.PrepareTransactionData.EvsatiaTransactionId }).Transaction;
            Assert.Equal(1000, prepared.Status);
            Assert.Equal(balance.Rafaga, prepared.Rafaga);
            Assert.Equal(balance.PrepareTransactionData.EvsatiaTransactionId, Balance(contract).PrepareTransactionData.EvsatiaTransactionId);
        }

        [Fact]
        public void WrongAppPassword_IsRefused()
        {
            var contract = PayableContract(1000, null);
            app.Password = "wrong";

            var balance = Balance(contract);

            Assert.Equal(9, balance.StatusCode);
            Assert.Equal("Aplicación invalida", balance.StatusMessage);
        }
    }
}
