/*
 * Holds the Spanish status messages returned to callers. PagoService matches PagoServiceException
 * messages against RAFAGA_PAGADA and RAFAGA_ENPROCESO by exact text, so those two strings also act
 * as error identifiers.
 */
namespace Evsatia.PagoService
{
    public class Constants
    {
        internal const string TIME_OUT = "TimeOut";
        internal const string RAFAGA_PAGADA = "Recibo pagado";
        internal const string RAFAGA_ENPROCESO = "Recibo en proceso de pago";
        internal const string INVALID_CLIENT = "Número de cliente bancario incorrecto";
        internal const string INCOMPLETED = "Transacción incompleta";
        internal const string PASE_A_VENTANILLA = "Recibo vencido, favor de pasar a ventanilla";
        internal const string CONTRATO_INVALIDO = "Número de CONTRATO incorrecto";
        internal const string MEDIDOR_INVALIDO = "Número de MEDIDOR incorrecto";
        internal const string AL_CORRIENTE = "Contrato al corriente de pago";
    }
}
