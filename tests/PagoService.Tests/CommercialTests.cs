using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Xunit;
using static Evsatia.PagoService.Tests.Hosted;

namespace Evsatia.PagoService.Tests
{
    public class CommercialTests
    {
        [Fact]
        public void ContractMailInfo_ListsAllOrTheAskedContractsEmails()
        {
            var service = Service<IContractMailInfoService>("ContractMailInfoService");
            var first = NewContract();
            var second = NewContract();
            var other = NewContract();
            // The first contract gets an address and a NULL one, and the asserts below expect the
            // NULL not to appear as an empty string and no address to appear twice.
            Ora("INSERT INTO V_EMAIL (CNTTNUM, DIRTEXTO) VALUES (@p0, @p1), (@p0, NULL), (@p2, @p3), (@p4, @p5)", first, first + "@a.es", second, second + "@b.es", other, other + "@c.es");

            var all = service.GetAll().Select(x => x.Email).ToList();
            // The contract containing a quote has no rows and must not make the call fail, so only
            // the first two contracts' addresses come back.
            var asked = service.GetList(new List<GetMailInfoResponse> { new GetMailInfoResponse { Contract = first }, new GetMailInfoResponse { Contract = second }, new GetMailInfoResponse { Contract = "O'1" } });

            // The check is a subset, because GetAll also returns rows seeded by other tests.
            Assert.Subset(new HashSet<string>(all), new HashSet<string> { first + "@a.es", second + "@b.es", other + "@c.es" });
            Assert.DoesNotContain("", all);
            Assert.Equal(all.Count, all.Distinct().Count());
            // Both sides are sorted, so the order in which the service returns them does not
            // matter.
            Assert.Equal(new[] { first + "@a.es", second + "@b.es" }.OrderBy(x => x), asked.Select(x => x.Email).OrderBy(x => x));
        }

        /// <summary>
        /// Ayer and Hoy place the invoice date yesterday or today (with 9:00 included) and the due
        /// date far off, while Mañana places the due date tomorrow and the invoice date long past.
        /// </summary>
        [Theory]
        [InlineData(Periodo.Ayer, -1, 40)]
        [InlineData(Periodo.Hoy, 0, 40)]
        [InlineData(Periodo.Mañana, -40, 1)]
        public void FacturasPendientes_ListsTheUnpaidInvoicesOfThePeriod(Periodo periodo, int facturaDays, int vencimientoDays)
        {
            var contract = NewContract();
            var miss = NewContract();
            // FACSOCPRO goes in as a number and must come back as the string "2".
            Ora("INSERT INTO v_impagadas (FACCNTTNUM, FACSOCPRO, POCANNO, FACIMPORTE, FACFECFACT, FACFECVTO) VALUES (@p0, 2, 2026, 12.5, @p1, @p2), (@p3, 1, 2026, 1, @p4, @p5)",
                contract, DateTime.Today.AddDays(facturaDays).AddHours(9), DateTime.Today.AddDays(vencimientoDays), miss, DateTime.Today.AddDays(facturaDays + 1), DateTime.Today.AddDays(vencimientoDays + 1));

            var response = Service<IFacturasPendientesService>("FacturasPendientesService").GetFacturasPendientes(new FacturasPendientesRequest { Periodo = periodo });

            Assert.Equal(0, response.StatusCode);
            Assert.DoesNotContain(response.Records, x => x.Account == miss);
            // Assert.Single fails if the contract is missing or is listed twice.
            var record = Assert.Single(response.Records, x => x.Account == contract);
            Assert.Equal(12.5m, record.Amount);
            Assert.Equal(2026, record.POCANNO);
            Assert.Equal("2", record.FACSOCPRO);
            Assert.Equal(DateTime.Today.AddDays(vencimientoDays), record.FACFECVTO);
            Assert.Equal(record.FACFECVTO, record.FechaVencimiento);
        }

        [Theory]
        [InlineData(Periodo.TodosAyer, 30, -1)]
        [InlineData(Periodo.TodosHoy, 0, -30)]
        [InlineData(Periodo.TodosMañana, 1, -30)]
        public void FacturasPendientes_ListsTheNoticesOfThePeriod(Periodo periodo, int vencimientoDays, int gestionDays)
        {
            var contract = NewContract();
            var miss = NewContract();
            Ora("INSERT INTO V_AVISOS (CNTTNUM, FACIMPORTE, GESFVENTO, GESHSTHORA) VALUES (@p0, 40, @p1, @p2), (@p3, 1, @p4, @p5)",
                contract, DateTime.Today.AddDays(vencimientoDays), DateTime.Today.AddDays(gestionDays), miss, DateTime.Today.AddDays(vencimientoDays + 1), DateTime.Today.AddDays(gestionDays + 1));

            var response = Service<IFacturasPendientesService>("FacturasPendientesService").GetFacturasPendientes(new FacturasPendientesRequest { Periodo = periodo });

            Assert.Equal(0, response.StatusCode);
            Assert.DoesNotContain(response.Records, x => x.Account == miss);
            var record = Assert.Single(response.Records, x => x.Account == contract);
            Assert.Equal(40m, record.Amount);
            Assert.Equal(DateTime.Today.AddDays(vencimientoDays), record.GESFVENTO);
            // Notices leave FechaVencimiento null and give the due date only in GESFVENTO.
            Assert.Null(record.FechaVencimiento);
        }

        [Fact]
        public void GetHistorial_ListsTheContractsRecordsNewestFirst()
        {
            var contract = NewContract();
            // The rows go in out of order, and the service must return them as 2026/2, 2026/1 and
            // 2025/12, newest first.
            Ora("INSERT INTO ORACAJ.V_HISTORIAL (POCPOLNUM, POCANNO, POCPERIODO, FACNUMFAC, FACESTADO, CONSUMO, IMPORTE, VENCIMIENTO, FACSOCPRO) VALUES " +
                "(@p0, 2025, 12, 'F1', 'PAGADA', 10, 100.5, '2026-01-10', 1), (@p0, 2026, 2, 'F3', 'PENDIENTE', 12.5, 130, '2026-03-10', 2), (@p0, 2026, 1, 'F2', 'PAGADA', 11, 110, '2026-02-10', 1)", contract);

            var response = Service<IHistorialConsumo>("HistorialConsumo").GetHistorial(new HistorialConsumoRequest { Contrato = contract });

            Assert.Equal(0, response.StatusCode);
            Assert.Equal(new[] { "F3", "F2", "F1" }, response.Records.Select(x => x.Factura));
            var newest = response.Records[0];
            Assert.Equal(2026, newest.Anio);
            Assert.Equal(2, newest.Periodo);
            Assert.Equal(12.5m, newest.Consumo);
            Assert.Equal(130m, newest.Importe);
            Assert.Equal("PENDIENTE", newest.Estado);
            Assert.Equal(new DateTime(2026, 3, 10), newest.Vencimiento);
            // Type carries the FACSOCPRO of the row, which is 2 here.
            Assert.Equal(2, newest.Type);
        }

        [Fact]
        public void GetReciboXml_ReturnsTheInvoiceDocument()
        {
            var contract = NewContract();
            var xml = Encoding.UTF8.GetBytes("<factura>" + contract + "</factura>");
            // A second invoice of the same contract holds other data, so the check shows that the
            // Factura number picks the row and that the bytes come back unchanged.
            Ora("INSERT INTO V_FACTURAXML (FACCNTTNUM, FACNUMFAC, DCFXML) VALUES (@p0, 'F9', @p1), (@p0, 'F8', 'otra')", contract, xml);

            var response = Service<IHistorialConsumo>("HistorialConsumo").GetReciboXml(new GetReciboRequest { Contrato = contract, Factura = "F9" });

            Assert.Equal(0, response.StatusCode);
            Assert.Equal(contract, response.Contrato);
            Assert.Equal("F9", response.NoFactura);
            Assert.Equal(xml, response.Factura);
        }
    }
}
