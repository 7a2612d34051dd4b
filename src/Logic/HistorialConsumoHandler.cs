/*
 * Reads consumption history and receipt XML from Oracle through OraProxyClient, each call opening
 * its own client and reading the first returned table. Request values pass through SqlText before
 * they are formatted into the SQL text. Each response starts with status 9 and INCOMPLETED and is
 * switched to 0 with an empty message only after the loop ends, so a failing query or conversion
 * throws instead of returning a partial list.
 */
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoService.OraProxyService;
using System;
using System.Data;

namespace Evsatia.PagoService.Logic
{
    public class HistorialConsumoHandler
    {
        /// <summary>
        /// Rows come back newest first, ordered by POCANNO and then POCPERIODO. Most numeric
        /// columns go through ToString before Convert.ToInt16 or ToDecimal, so a NULL becomes ""
        /// and throws a FormatException. Year, period and FACSOCPRO must fit in Int16.
        /// </summary>
        public HistorialConsumoResponse GetHistorial(HistorialConsumoRequest request)
        {
            string command = string.Format("SELECT POCANNO, POCPERIODO, FACNUMFAC, FACESTADO, CONSUMO, IMPORTE, VENCIMIENTO, FACSOCPRO FROM ORACAJ.V_HISTORIAL WHERE POCPOLNUM = '{0}'  ORDER BY POCANNO DESC, POCPERIODO DESC", SqlText.Literal(request.Contrato));
            HistorialConsumoResponse result = new HistorialConsumoResponse()
            {
                StatusMessage = Constants.INCOMPLETED, StatusCode = 9
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                var dsResult = oraProxy.GetDataSet(command);
                foreach (DataRow item in dsResult.Tables[0].Rows)
                {
                    HistorialConsumoRecord model = new HistorialConsumoRecord();
                    model.Anio = Convert.ToInt16(item[@"POCANNO"].ToString());
                    model.Periodo = Convert.ToInt16(item[@"POCPERIODO"].ToString());
                    model.Factura = item[@"FACNUMFAC"].ToString();
                    model.Consumo = Convert.ToDecimal(item[@"CONSUMO"].ToString());
                    model.Importe = Convert.ToDecimal(item[@"IMPORTE"].ToString());
                    model.Estado = item[@"FACESTADO"].ToString();
                    model.Vencimiento = Convert.ToDateTime(item[@"VENCIMIENTO"]);
                    model.Type = Convert.ToInt16(item[@"FACSOCPRO"].ToString());
                    result.Records.Add(model);
                }
                result.StatusCode = 0;
                result.StatusMessage = string.Empty;
            }
            return result;
        }

        public GetReciboResponse GetReciboXml(GetReciboRequest request)
        {
            // SqlText.Number leaves an all-digit contract unquoted, so FACCNTTNUM is compared as a
            // number, and wraps any other value in quotes.
            string command = string.Format("SELECT * FROM V_FACTURAXML WHERE FACCNTTNUM={0} AND FACNUMFAC='{1}'", SqlText.Number(request.Contrato), SqlText.Literal(request.Factura));
            GetReciboResponse result = new GetReciboResponse()
            {
                StatusMessage = Constants.INCOMPLETED, StatusCode = 9
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                var dsResult = oraProxy.GetDataSet(command);
                // If several rows match, the last one read sets the fields. If none match, the
                // fields keep their defaults while the status still becomes 0.
                foreach (DataRow item in dsResult.Tables[0].Rows)
                {
                    result.Contrato = item[@"FACCNTTNUM"].ToString();
                    result.NoFactura = item["FACNUMFAC"].ToString();
                    // With "as", a DBNull or a value that is not a byte array gives a null Factura
                    // instead of throwing.
                    result.Factura = item[@"DCFXML"] as byte[];
                }
                result.StatusCode = 0;
                result.StatusMessage = string.Empty;
            }
            return result;
        }
    }


}
