/*
 * A WCF service contract with two operations, GetHistorial and GetReciboXml, each mapping its own
 * request type to its own response type.
 */
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using System.ServiceModel;

namespace Evsatia.PagoService
{
    [ServiceContract]
    public interface IHistorialConsumo
    {
        [OperationContract]
        HistorialConsumoResponse GetHistorial(HistorialConsumoRequest request);

        [OperationContract]
        GetReciboResponse GetReciboXml(GetReciboRequest request);
    }
}
