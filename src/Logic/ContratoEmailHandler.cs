/*
 * Fetches distinct, non-null e-mail addresses from the V_EMAIL view through OraProxyClient. GetAll
 * covers every contract, and GetList covers only the contracts named in a request list. Each row
 * becomes a GetMailInfoResponse with only Email set.
 */
using Evsatia.PagoDataLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoDataTypes.Dtos;
using Evsatia.PagoDataTypes.Models;
using PI.Utilities;
using System.Data.Entity;
using System.Data.Entity.Validation;
using Evsatia.PagoDataTypes.Extensions;
using Evsatia.PagoDataTypes.Models.Shared;
using Evsatia.PagoDataTypes.Enums;
using Evsatia.PagoService.OraProxyService;
using System.Data;
using Evsatia.PagoDataTypes.Contracts;

namespace Evsatia.PagoService.Logic
{
    public class ContratoEmailHandler
    {
        public List<GetMailInfoResponse> GetAll()
        {
            var query = "SELECT DISTINCT DIRTEXTO FROM  V_EMAIL WHERE DIRTEXTO IS NOT NULL";

            using (var client = new OraProxyClient())
            {
                var dataset = client.GetDataSet(query);

                var emails = new List<GetMailInfoResponse>();

                foreach (DataRow row in dataset.Tables[0].Rows)
                {
                    emails.Add(new GetMailInfoResponse()
                    {
                        Email = row["DIRTEXTO"].ToString(),
                    });
                }

                return emails;
            }

        }

     public List<GetMailInfoResponse> GetList(List<GetMailInfoResponse> request)
        {
            // An empty list returns at once, because Aggregate without a seed throws on an empty
            // sequence.
            if (!request.Any())
            {
                return new List<GetMailInfoResponse>();
            }

            // Quotes each contract, doubling inner apostrophes, and joins them with commas, so
            // contracts 10 and O'B give '10','O''B'. A null Contract becomes ''.
            var filter = request.Select(x => { return "'" + (x.Contract ?? string.Empty).Replace("'", "''") + "'"; }).Aggregate((i, j) => i + "," + j);

            var query = string.Format("SELECT DISTINCT DIRTEXTO FROM V_EMAIL  WHERE DIRTEXTO IS NOT NULL AND CNTTNUM IN (" + filter + ")");

            using (var client = new OraProxyClient())
            {
                var dataset = client.GetDataSet(query);

                var emails = new List<GetMailInfoResponse>();

                // Only Email is copied, so results cannot be matched back to the contracts that
                // produced them.
                foreach (DataRow row in dataset.Tables[0].Rows)
                {
                    emails.Add(new GetMailInfoResponse()
                    {
                        Email = row["DIRTEXTO"].ToString(),
                    });
                }

                return emails;
            }
        }
    }
}
