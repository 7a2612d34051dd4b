using System;
using System.Collections.Generic;

namespace Evsatia.PagoDataTypes.Models
{
    /// <summary>
    /// The tests store the SHA-256 of the password for the app and send the plain password here,
    /// and a wrong password gives "Aplicación invalida".
    /// </summary>
    public class AuthHeader
    {
        public string User { get; set; }
        public string AppKey { get; set; }
        public string Password { get; set; }
    }

    public class Reference
    {
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ValidationResult
    {
        public bool Valid { get; set; }
        public string Message { get; set; }
    }

    public enum Periodo
    {
        TodosAyer,
        TodosHoy,
        TodosMañana,
        Ayer,
        Hoy,
        Mañana
    }

    /// <summary>
    /// Transaction as sent to clients: unlike the entity it carries a single ráfaga, plus
    /// StringStatus.
    /// </summary>
    public class TransactionModel
    {
        public Guid TransactionId { get; set; }
        public string EvsatiaNativeId { get; set; }
        public Guid ClientId { get; set; }
        public string Account { get; set; }
        public string Rafaga { get; set; }
        public string Nombre { get; set; }
        public decimal? Agua { get; set; }
        public decimal? Saneamiento { get; set; }
        public decimal? Amount { get; set; }
        public int? PeriodoAnio { get; set; }
        public int? PeriodoMes { get; set; }
        public DateTime? FechaVencimiento { get; set; }
        public DateTime? ClientDate { get; set; }
        public DateTime? ServerDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string CargoAutorizacion { get; set; }
        public string FolioMedioPago { get; set; }
        public string TransactionOrigin { get; set; }
        public int Status { get; set; }
        public string StringStatus { get; set; }
    }

    /// <summary>
    /// In the tests FechaVencimiento equals FACFECVTO for invoices and stays null for notices.
    /// </summary>
    public class FacturasPendientesData
    {
        public string Account { get; set; }
        public decimal Amount { get; set; }
        public DateTime? FechaVencimiento { get; set; }
        public DateTime? FACFECVTO { get; set; }
        public DateTime? GESFVENTO { get; set; }
        public int? POCANNO { get; set; }
        public string FACSOCPRO { get; set; }
    }

    /// <summary>
    /// Type carries the row's FACSOCPRO, which is 2 for the newest record in GetHistorial's test.
    /// </summary>
    public class HistorialConsumoRecord
    {
        public short Anio { get; set; }
        public short Periodo { get; set; }
        public string Factura { get; set; }
        public decimal Consumo { get; set; }
        public decimal Importe { get; set; }
        public string Estado { get; set; }
        public DateTime Vencimiento { get; set; }
        public short Type { get; set; }
    }
}
