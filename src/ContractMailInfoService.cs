/*
 * Service entry point for contract e-mail lookups. Both operations forward unchanged to the shared
 * ContratoEmailHandler held by HandlerHelper, which queries through OraProxyClient; GetList uses
 * only the Contract of each request item.
 */
using System.Collections.Generic;
using Evsatia.PagoDataTypes.Dtos;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataLayer;
using PI.Utilities;
using Evsatia.PagoDataTypes.Models.Shared;
using Evsatia.PagoDataTypes.Contracts;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoService.Logic.Helpers;

namespace Evsatia.PagoService
{
    public class ContractMailInfoService: IContractMailInfoService
    {
        public List<GetMailInfoResponse> GetAll()
        {
            return HandlerHelper.contratoEmailHandler.GetAll();
        }

     public List<GetMailInfoResponse> GetList(List<GetMailInfoResponse> request)
        {
            return HandlerHelper.contratoEmailHandler.GetList(request);
        }
    }
}
