/*
 * Request messages of the services. Most derive from AuthenticatedRequest and so carry an
 * AuthHeader, while ValidContractRequest, FacturasPendientesRequest, HistorialConsumoRequest and
 * GetReciboRequest carry none.
 */
using System;
using Evsatia.PagoDataTypes.Models;

namespace Evsatia.PagoDataTypes.Requests
{
    public class AuthenticatedRequest
    {
        public AuthHeader AuthHeader { get; set; }
    }

    public class BalanceAccountRequest : AuthenticatedRequest
    {
        public string Account { get; set; }
        /// <summary>
        /// In the tests the same id goes to BalanceAccount and then to ApplyTransaction, together
        /// with the EvsatiaTransactionId that the balance returned.
        /// </summary>
        public Guid? ClientTransactionId { get; set; }
    }

    public class PrepareTransactionRequest : BalanceAccountRequest
    {
        public string Rafaga { get; set; }
        public DateTime? FechaVencimiento { get; set; }
    }

    public class ApplyTransactionRequest : AuthenticatedRequest
    {
        public Guid? ClientTransactionId { get; set; }
        public Guid? EvsatiaTransactionId { get; set; }
        public DateTime? ClientTransactionDate { get; set; }
        public string FolioMedioPago { get; set; }
        public string CargoAutorizacion { get; set; }
        public string CargoStatus { get; set; }
        public string CargoMensaje { get; set; }
        public string CargoFecha { get; set; }
        public string CargoHora { get; set; }
        public string TransactionOrigin { get; set; }
        public string UserRef { get; set; }
    }

    public class TransactionListRequest : AuthenticatedRequest
    {
        public string Contrato { get; set; }
    }

    public class TransactionListByDateRequest : AuthenticatedRequest
    {
        public DateTime Fecha { get; set; }
    }

    public class GetTransactionRequest : AuthenticatedRequest
    {
        public Guid EvsatiaNativeId { get; set; }
    }

    public class ValidContractRequest
    {
        public string Account { get; set; }
        public string Consecutive { get; set; }
    }

    /// <summary>
    /// CreateFile needs nothing but credentials, because the transactions come from the database.
    /// </summary>
    public class ConciliationFileRequest : AuthenticatedRequest
    {
    }

    public class ConciliationGetFileRequest : AuthenticatedRequest
    {
        /// <summary>
        /// ProcessId is the FileId that CreateFile returned. Aguas true asks for the water file and
        /// false for the sanitation file, and GetTransactionsInFile is called with ProcessId only.
        /// </summary>
        public Guid ProcessId { get; set; }
        public bool Aguas { get; set; }
    }

    /// <summary>
    /// This request carries no credentials, and Periodo picks both the kind of rows and the day.
    /// </summary>
    public class FacturasPendientesRequest
    {
        public Periodo Periodo { get; set; }
    }

    public class HistorialConsumoRequest
    {
        public string Contrato { get; set; }
    }

    public class GetReciboRequest
    {
        public string Contrato { get; set; }
        public string Factura { get; set; }
    }
}
