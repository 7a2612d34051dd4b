/*
 * A WCF service contract that returns mail info records, either all of them or for a supplied
 * list.
 */
using System.Collections.Generic;
using Evsatia.PagoDataTypes.Responses;
using System.ServiceModel;

namespace Evsatia.PagoService
{
    [ServiceContract]
    public interface IContractMailInfoService
    {
        [OperationContract]
        List<GetMailInfoResponse> GetAll();

        /// <summary>
        /// The request is a list of the response type itself, so callers send GetMailInfoResponse
        /// items in.
        /// </summary>
        [OperationContract]
        List<GetMailInfoResponse> GetList(List<GetMailInfoResponse> request); 
    }
}
