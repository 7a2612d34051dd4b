/*
 * Records the result of a payment on an existing transaction row. ApplyTransaction finds the
 * stored row by client id, transaction id and creating app, then stamps it with status 1001,
 * timestamps and the charge details from the request, and saves it. It returns a success response
 * carrying the amounts as display references and the model built by TransactionHandler.FillModel.
 */
using Evsatia.PagoDataLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoDataTypes.Models;
using PI.Utilities;
using System.Data.Entity;
using System.Data.Entity.Validation;
using Evsatia.PagoDataTypes.Extensions;
using Evsatia.PagoService.Logic.mapping;

namespace Evsatia.PagoService.Logic
{
    public class ApplyTransactionHandler
    {
       public ApplyTransactionResponse ApplyTransaction(ApplyTransactionRequest request)
        {
            var response = new ApplyTransactionResponse()
            {
                StatusCode = 9,
                StatusMessage = Constants.INCOMPLETED
            };

            // Both ids must pass HasValidValue; otherwise a plain Exception with INVALID_CLIENT is
            // thrown instead of a status response, so the caller receives an exception.
            if (request.ClientTransactionId.HasValidValue() && request.EvsatiaTransactionId.HasValidValue())
            {
                using (var context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
                {
                    // Matching CreatedBy against the AppKey text limits the update to the app that
                    // created the row; a miss returns the default status 9 INCOMPLETED response
                    // without saving.
                    var reference = context.Transactions.FirstOrDefault(x => x.ClientId == request.ClientTransactionId &&
                       x.TransactionId == request.EvsatiaTransactionId &&
                       x.CreatedBy.ToString() == request.AuthHeader.AppKey);

                    if (reference == null)
                    {
                        return response;
                    }

                    reference.ServerDate = DateTime.Now;
                    reference.ModifiedDate = DateTime.Now;
                    // AppKey must be a Guid string; PagoService's IsValidApp call has already
                    // parsed it the same way before this runs.
                    reference.ModifiedBy = new Guid(request.AuthHeader.AppKey);
                    reference.Status = 1001;
                    reference.ClientDate = request.ClientTransactionDate;
                    reference.FolioMedioPago = request.FolioMedioPago;
                    reference.CargoAutorizacion = request.CargoAutorizacion;
                    reference.CargoStatus = request.CargoStatus;
                    reference.CargoMensaje = request.CargoMensaje;
                    reference.CargoFecha = request.CargoFecha;
                    reference.CargoHora = request.CargoHora;
                    reference.TransactionOrigin = request.TransactionOrigin;
                    reference.UserRef = request.UserRef;

                    // Changes are saved before the response is filled, so a SaveChanges failure
                    // propagates and no success is reported.
                    context.SaveChanges();

                    response.StatusCode = 0;
                    response.StatusMessage = "pago aplicado exitosamente";
                    // ModifiedDate was set above, so .Value is always present here.
                    response.EvsatiaTransactionDate = reference.ModifiedDate.Value;
                    response.EvsatiaTransactionId = reference.TransactionId;
                    response.EvsatiaTransactionReference = reference.EvsatiaNativeId;

                    // Null amounts count as 0. Each amount is shown in the current culture's
                    // currency format, so 150.5 appears as $150.50 under a dollar culture.
                    decimal agua = reference.Agua.GetValueOrDefault();
                    decimal saneamiento = reference.Saneamiento.GetValueOrDefault();
                    decimal total = reference.Amount.GetValueOrDefault();

                    response.References.Add(new Reference() { DisplayName = "Aguas", Name = "aguas", Value = agua.ToString("C") });
                    response.References.Add(new Reference() { DisplayName = "Saneamiento", Name = "saneamiento", Value = saneamiento.ToString("C") });
                    response.References.Add(new Reference() { DisplayName = "Autorización", Name = "autorizacion", Value = request.CargoAutorizacion });
                    response.References.Add(new Reference() { DisplayName = "Total", Name = "Total", Value = total.ToString("C") });

                    response.Transaction = TransactionHandler.FillModel(reference);
                }
            }
            else
            {
                throw new Exception(Constants.INVALID_CLIENT);
            }

            return response;
        }
    }
}
