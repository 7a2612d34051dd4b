/*
 * Service entry point whose one operation, GetFacturasPendientes, passes the request unchanged to
 * the shared facturasPendientesHandler in HandlerHelper and returns that handler's response
 * exactly as produced.
 */
using Evsatia.PagoDataTypes.Contracts;
using Evsatia.PagoDataTypes.Dtos;
using Evsatia.PagoDataTypes.Enums;
using Evsatia.PagoDataTypes.Extensions;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Models.Shared;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;

using Evsatia.PagoDataLayer;
using Evsatia.PagoService.Logic.Helpers;
using PI.Utilities;
using System.Data.Entity;

namespace Evsatia.PagoService
{
    public class FacturasPendientesService : IFacturasPendientesService
    {
        public FacturasPendientesResponse GetFacturasPendientes(FacturasPendientesRequest request)
        {
            return HandlerHelper.facturasPendientesHandler.GetFacturasPendientes(request);
        }
    }
}
