/*
 * Service entry point that forwards both operations, GetHistorial and GetReciboXml, unchanged to
 * the single historialConsumoHandler held by HandlerHelper. It returns whatever that handler
 * produces, so all lookup, validation and error reporting for these requests happen there.
 */
using Evsatia.PagoDataLayer;
using Evsatia.PagoDataTypes.Contracts;
using Evsatia.PagoDataTypes.Dtos;
using Evsatia.PagoDataTypes.Extensions;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Models.Shared;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoService.Logic.Helpers;
using PI.Utilities;
using System.Data.Entity;

namespace Evsatia.PagoService
{
    public class HistorialConsumo : IHistorialConsumo
    {
        public HistorialConsumoResponse GetHistorial(HistorialConsumoRequest request)
        {
            return HandlerHelper.historialConsumoHandler.GetHistorial(request);
        }

        public GetReciboResponse GetReciboXml(GetReciboRequest request)
        {
            return HandlerHelper.historialConsumoHandler.GetReciboXml(request);
        }
    }
}
