/*
 * Runs one of six fixed Oracle queries, chosen by the requested Periodo, through
 * OraProxyClient.GetDataSet and maps every row of the first returned table into a
 * FacturasPendientesData record. The two query families return different columns, so each field is
 * copied only when its column exists. The status code starts at 9 and switches to 0 only after
 * every row is mapped, while the INCOMPLETED message is left as it was.
 */
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoService.OraProxyService;
using System;
using System.Data;

namespace Evsatia.PagoService.Logic
{
    public class FacturasPendientesHandler
    {
        public FacturasPendientesResponse GetFacturasPendientes(FacturasPendientesRequest request)
        {
            FacturasPendientesResponse result = new FacturasPendientesResponse()
            {
                StatusCode = 9, StatusMessage = Constants.INCOMPLETED
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                string command = GetCommand(request.Periodo);
                var dsResult = oraProxy.GetDataSet(command);
                foreach (DataRow item in dsResult.Tables[0].Rows)
                {
                    FacturasPendientesData modelItem = new FacturasPendientesData();
                    // V_AVISOS queries return FACCNTTNUM, FACIMPORTE and GESFVENTO, and
                    // v_impagadas queries return FACCNTTNUM, FACSOCPRO, POCANNO, FACIMPORTE and
                    // FACFECVTO. A field whose column is absent keeps its default.
                    if (item.Table.Columns.Contains(@"FACCNTTNUM"))
                    {
                        modelItem.Account = item[@"FACCNTTNUM"].ToString();
                    }
                    if (item.Table.Columns.Contains(@"FACIMPORTE"))
                    {
                        // Convert.ToDecimal does not accept DBNull, so a NULL amount in any row
                        // makes the whole call throw.
                        modelItem.Amount = Convert.ToDecimal(item[@"FACIMPORTE"]);
                    }
                    if (item.Table.Columns.Contains(@"FACFECVTO"))
                    {
                        modelItem.FechaVencimiento = Convert.ToDateTime(item[@"FACFECVTO"]);
                    }
                    if (item.Table.Columns.Contains(@"GESFVENTO"))
                    {
                        modelItem.GESFVENTO = Convert.ToDateTime(item[@"GESFVENTO"]);
                    }
                    // This reads the same FACFECVTO column as FechaVencimiento and stores it a
                    // second time.
                    if (item.Table.Columns.Contains(@"FACFECVTO"))
                    {
                        modelItem.FACFECVTO = Convert.ToDateTime(item[@"FACFECVTO"]);
                    }
                    if (item.Table.Columns.Contains(@"POCANNO"))
                    {
                        modelItem.POCANNO = Convert.ToInt32(item[@"POCANNO"]);
                    }
                    if (item.Table.Columns.Contains(@"FACSOCPRO"))
                    {
                        modelItem.FACSOCPRO = item[@"FACSOCPRO"].ToString();
                    }

                    result.Records.Add(modelItem);
                }
                result.StatusCode = 0;
            }
            return result;
        }

        private string GetCommand(Periodo periodo)
        {
            string result = string.Empty;
            switch (periodo)
            {
                case Periodo.TodosAyer:
                    // This filters on GESHSTHORA without TRUNC, so only values stored exactly at
                    // yesterday's midnight match.
                    result = @"SELECT CNTTNUM AS FACCNTTNUM, FACIMPORTE, GESFVENTO FROM V_AVISOS WHERE GESHSTHORA = TRUNC(CURRENT_DATE-1)";
                    break;
                case Periodo.TodosHoy:
                    result = @"SELECT CNTTNUM AS FACCNTTNUM, FACIMPORTE, GESFVENTO FROM V_AVISOS WHERE GESFVENTO = TRUNC(CURRENT_DATE) ";
                    break;
                case Periodo.TodosMañana:
                    result = @"SELECT CNTTNUM AS FACCNTTNUM, FACIMPORTE, GESFVENTO FROM V_AVISOS WHERE GESFVENTO = TRUNC(CURRENT_DATE +1 ) ";
                    break;
                case Periodo.Ayer:
                    // Ayer and Hoy filter on the invoice date FACFECFACT, and Mañana filters on
                    // the due date FACFECVTO.
                    result = @"SELECT FACCNTTNUM, FACSOCPRO, POCANNO, FACIMPORTE, FACFECVTO FROM v_impagadas WHERE TRUNC(FACFECFACT) = TRUNC(CURRENT_DATE-1)";
                    break;
                case Periodo.Hoy:
                    result = @"SELECT FACCNTTNUM, FACSOCPRO, POCANNO, FACIMPORTE, FACFECVTO FROM v_impagadas WHERE TRUNC(FACFECFACT) = TRUNC(CURRENT_DATE)";
                    break;
                case Periodo.Mañana:
                    result = @"SELECT FACCNTTNUM, FACSOCPRO, POCANNO, FACIMPORTE, FACFECVTO FROM v_impagadas WHERE TRUNC(FACFECVTO) = TRUNC(CURRENT_DATE+1)";
                    break;
                default:
                    break;
            }

            return result;
        }
    }
}
