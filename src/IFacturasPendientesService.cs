/*
 * A WCF service contract with a single operation mapping FacturasPendientesRequest to
 * FacturasPendientesResponse.
 */
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using System.ServiceModel;

namespace Evsatia.PagoService
{
    [ServiceContract]
    public interface IFacturasPendientesService
    {
        [OperationContract]
        FacturasPendientesResponse GetFacturasPendientes(FacturasPendientesRequest request);
    }
}
