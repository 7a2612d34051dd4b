/*
 * Computes the amount owed on a contract. GetBalance first runs the injected or default payment
 * validator. It then reads up to four unpaid agua invoices and the latest saneamiento invoice
 * through OraProxyClient. The amounts are decoded from the REFRAFAGA string by getMonto. The
 * newest agua invoice supplies the rafaga, period, name and due date, which PagoService later
 * feeds into transaction preparation.
 */
using System;
using Evsatia.PagoDataLayer;
using Evsatia.PagoDataTypes.Contracts;
using Evsatia.PagoDataTypes.Enums;
using Evsatia.PagoDataTypes.Extensions;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoService.OraProxyService;
using PI.Utilities;

namespace Evsatia.PagoService.Logic
{
    public class BalanceAccountHandler
    {
        private IPaymentValidationHandler validationHandler;

        /// <summary>
        /// Lets a caller supply the validator; the parameterless constructor uses
        /// PaymentValidationHandler.
        /// </summary>
        public BalanceAccountHandler(IPaymentValidationHandler validator)
        {
            this.validationHandler = validator;
        }

        public BalanceAccountHandler()
        {
            this.validationHandler = new PaymentValidationHandler();
        }

        public BalanceAccountResponse GetBalance(string contrato)
        {
            var response = new BalanceAccountResponse() { StatusCode = 9, StatusMessage = Constants.INCOMPLETED };

            var validResult = validationHandler.RunAllValidation(contrato);

            if (validResult.Valid)
            {
                using (var client = new OraProxyClient())
                {
                    response.Account = contrato;
                    // Doubles single quotes so a contract value containing an apostrophe stays
                    // inside the SQL literal; null becomes an empty string.
                    var safeContrato = (contrato ?? string.Empty).Replace("'", "''");
                    // The inner ORDER BY runs before ROWNUM is applied, so the rows kept have the
                    // latest due dates. Fetching four lets the count check below detect more than
                    // three.
                    var query = string.Format("SELECT * FROM(SELECT * FROM v_impagadas ORDER BY FACFECVTO DESC) WHERE FACSOCPRO = 1 AND FACCNTTNUM='{0}' AND ROWNUM <= 4", safeContrato);
                    var rafagadataset = client.GetDataSet(query);

                    //saneamiento
                    query = string.Format("SELECT * FROM(SELECT * FROM v_impagadas ORDER BY FACFECVTO DESC) WHERE FACSOCPRO = 2 AND FACCNTTNUM='{0}' AND ROWNUM = 1", safeContrato);
                    var rafagaSaneamientodataset = client.GetDataSet(query);


                    // More than three unpaid agua invoices ends here with status 9.
                    if (rafagadataset.Tables[0].Rows.Count > 3)
                    {
                        response.StatusMessage = "Le invitamos a que acuda a las oficinas comerciales";
                        return response;
                    }

                    // With no unpaid agua invoices the message says the contract is up to date,
                    // but StatusCode stays 9, so PagoService skips preparation.
                    if (rafagadataset.Tables[0].Rows.Count == 0)
                    {
                        response.StatusMessage = Constants.AL_CORRIENTE;
                        return response;
                    }

                    // The saneamiento amount is 0 when that query returns no row; row 0 of the
                    // agua set is the invoice with the latest due date.
                    decimal montoSaneamiento = rafagaSaneamientodataset.Tables[0].Rows.Count >= 1 ? getMonto(rafagaSaneamientodataset.Tables[0].Rows[0]["REFRAFAGA"].ToString()) : 0m; /*Monto Saneamiento*/
                    var montoAgua = getMonto(rafagadataset.Tables[0].Rows[0]["REFRAFAGA"].ToString()); /*Monto Agua*/
                    var rafagaAgua = rafagadataset.Tables[0].Rows[0]["REFRAFAGA"].ToString(); /*Rafaga Agua */
                    var nombreUsuario = string.Format("{0} {1}", rafagadataset.Tables[0].Rows[0]["PRSNOMBRE"] ?? string.Empty, rafagadataset.Tables[0].Rows[0]["PRSPRIAPEL"] ?? string.Empty);

                    response.Amount = montoSaneamiento + montoAgua;
                    response.Rafaga = rafagaAgua;
                    response.Agua = montoAgua;
                    response.Saneamiento = montoSaneamiento;

                    int tmpValue = 0;
                    // When POCANNO or POCPERIODO does not parse as an integer, the matching field
                    // is left unset.
                    if (int.TryParse(rafagadataset.Tables[0].Rows[0]["POCANNO"].ToString(), out tmpValue))
                    {
                        response.PeriodoAnio = tmpValue;
                    }

                    if (int.TryParse(rafagadataset.Tables[0].Rows[0]["POCPERIODO"].ToString(), out tmpValue))
                    {
                        response.PeriodoMes = tmpValue;
                    }

                    response.Nombre = nombreUsuario;
                    response.RafagaSaneamiento = rafagaSaneamientodataset.Tables[0].Rows.Count >= 1 ? rafagaSaneamientodataset.Tables[0].Rows[0]["REFRAFAGA"].ToString() : string.Empty;//rafaga de saneamiento

                    response.References.Add(new Reference() { DisplayName = "Nombre", Name = "nombre", Value = nombreUsuario });
                    response.References.Add(new Reference() { DisplayName = "Fecha de vencimiento", Name = "facfecvto", Value = Convert.ToDateTime(rafagadataset.Tables[0].Rows[0]["FACFECVTO"]).ToString("dd/MM/yy") });
                    response.References.Add(new Reference() { DisplayName = "Saneamiento", Name = "saneamineto", Value = montoSaneamiento.ToString("C") });
                    response.References.Add(new Reference() { DisplayName = "Agua", Name = "Agua", Value = montoAgua.ToString("C") });
                    // On success StatusMessage carries the validator's message too.
                    response.StatusMessage = validResult.Message;
                    response.StatusCode = 0; /*OK*/
                    response.FechaVencimiento = Convert.ToDateTime(rafagadataset.Tables[0].Rows[0]["FACFECVTO"]);

                }
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = validResult.Message;
            }

            return response;
        }

        /// <summary>
        /// Reads the nine characters starting at index 14 of the rafaga as an amount in hundredths,
        /// so 000012345 gives 123.45. A string shorter than 23 characters throws.
        /// </summary>
        private decimal getMonto(string rafaga)
        {
            var value = Convert.ToDecimal(rafaga.Substring(14, 9));

            return value / 100m;
        }
    }
}
