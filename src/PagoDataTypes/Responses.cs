/*
 * Response messages of the services. All of them except GetMailInfoResponse derive from
 * ResponseBase, and the constructors that build lists give empty collections rather than null, so
 * callers can enumerate them without a check.
 */
using System;
using System.Collections.Generic;
using Evsatia.PagoDataTypes.Models;

namespace Evsatia.PagoDataTypes.Responses
{
    public class ResponseBase
    {
        /// <summary>
        /// The tests treat 0 as success and read StatusMessage for outcomes such as "No hay
        /// transacciones pendientes".
        /// </summary>
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }

    public class BalanceAccountResponse : ResponseBase
    {
        public BalanceAccountResponse()
        {
            References = new List<Reference>();
        }

        public string Account { get; set; }
        public string Nombre { get; set; }
        public decimal Amount { get; set; }
        public decimal Agua { get; set; }
        public decimal Saneamiento { get; set; }
        /// <summary>
        /// Rafaga and RafagaSaneamiento begin the lines of the water and the sanitation
        /// reconciliation files.
        /// </summary>
        public string Rafaga { get; set; }
        public string RafagaSaneamiento { get; set; }
        public int PeriodoAnio { get; set; }
        public int PeriodoMes { get; set; }
        public DateTime FechaVencimiento { get; set; }
        public List<Reference> References { get; set; }
        /// <summary>
        /// The tests take EvsatiaTransactionId from here when a ClientTransactionId was sent, and
        /// pass it on to ApplyTransaction.
        /// </summary>
        public PrepareTransactionResponse PrepareTransactionData { get; set; }
    }

    public class PrepareTransactionResponse : ResponseBase
    {
        public Guid EvsatiaTransactionId { get; set; }
    }

    public class ApplyTransactionResponse : ResponseBase
    {
        public ApplyTransactionResponse()
        {
            References = new List<Reference>();
        }

        public Guid EvsatiaTransactionId { get; set; }
        public DateTime EvsatiaTransactionDate { get; set; }
        public string EvsatiaTransactionReference { get; set; }
        public List<Reference> References { get; set; }
        public TransactionModel Transaction { get; set; }
    }

    public class TransactionListResponse : ResponseBase
    {
        public TransactionListResponse()
        {
            Transactions = new List<TransactionModel>();
        }

        public List<TransactionModel> Transactions { get; set; }
    }

    public class GetTransactionResponse : ResponseBase
    {
        public TransactionModel Transaction { get; set; }
    }

    public class ValidContractResponse : ResponseBase
    {
        public string Account { get; set; }
    }

    public class ConciliationFileResponse : ResponseBase
    {
        /// <summary>
        /// FileId is the process id stamped on the file's transactions. FileData and
        /// FileDataSaneamiento are the water and sanitation files, and GetFile returns them again
        /// byte for byte.
        /// </summary>
        public Guid FileId { get; set; }
        public byte[] FileData { get; set; }
        public byte[] FileDataSaneamiento { get; set; }
    }

    public class FacturasPendientesResponse : ResponseBase
    {
        public FacturasPendientesResponse()
        {
            Records = new List<FacturasPendientesData>();
        }

        public List<FacturasPendientesData> Records { get; set; }
    }

    public class HistorialConsumoResponse : ResponseBase
    {
        public HistorialConsumoResponse()
        {
            Records = new List<HistorialConsumoRecord>();
        }

        public List<HistorialConsumoRecord> Records { get; set; }
    }

    public class GetReciboResponse : ResponseBase
    {
        public string Contrato { get; set; }
        public string NoFactura { get; set; }
        public byte[] Factura { get; set; }
    }

    /// <summary>
    /// This is not a ResponseBase: it holds a contract's email, and GetList also takes a list of
    /// them as the contracts asked for.
    /// </summary>
    public class GetMailInfoResponse
    {
        public string Contract { get; set; }
        public string Email { get; set; }
    }
}
