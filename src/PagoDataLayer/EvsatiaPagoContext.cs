/*
 * Entity Framework 6 context and entity classes for the payment service's own database. Each
 * caller builds a short-lived context from a connection string, as FileHandler does with
 * ConfigHelper.ConnectionString inside a using block, then queries or changes the three sets and
 * calls SaveChanges to write tracked edits back.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;

namespace Evsatia.PagoDataLayer
{
    public class EvsatiaPagoContext : DbContext
    {
        static EvsatiaPagoContext()
        {
            // The schema is created from App_Data/schema.sql, never by Entity Framework.
            Database.SetInitializer<EvsatiaPagoContext>(null);
        }

        public EvsatiaPagoContext(string connectionString) : base(connectionString)
        {
        }

        public DbSet<Transaction> Transactions { get; set; }
        public DbSet<App> Apps { get; set; }
        public DbSet<ConfigDictionary> ConfigDictionary { get; set; }
    }

    public class Transaction
    {
        /// <summary>
        /// Transaction needs no [Key] attribute because Entity Framework's convention takes a
        /// property named after the class plus Id as the key.
        /// </summary>
        public Guid TransactionId { get; set; }
        public string EvsatiaNativeId { get; set; }
        public Guid ClientId { get; set; }
        public string Account { get; set; }
        /// <summary>
        /// CreateFile writes Rafaga when its aguas flag is true and RafagaSaneamiento when it is
        /// false, and leaves out transactions whose chosen value is null or empty.
        /// </summary>
        public string Rafaga { get; set; }
        public string RafagaSaneamiento { get; set; }
        public string Nombre { get; set; }
        /// <summary>
        /// CreateFile turns the chosen amount into rounded cents, with null counted as 0, so 120.50
        /// gives 12050.
        /// </summary>
        public decimal? Agua { get; set; }
        public decimal? Saneamiento { get; set; }
        public decimal? Amount { get; set; }
        public int? PeriodoAnio { get; set; }
        public int? PeriodoMes { get; set; }
        public DateTime? FechaVencimineto { get; set; }
        /// <summary>
        /// GetPendingTransaction picks only rows with Status 1001 and no FileProcessId.
        /// </summary>
        public int Status { get; set; }
        public DateTime? ClientDate { get; set; }
        public DateTime? ServerDate { get; set; }
        public string FolioMedioPago { get; set; }
        public string CargoAutorizacion { get; set; }
        public string CargoStatus { get; set; }
        public string CargoMensaje { get; set; }
        public string CargoFecha { get; set; }
        public string CargoHora { get; set; }
        public string TransactionOrigin { get; set; }
        public string UserRef { get; set; }
        // Process id of the reconciliation file that holds the transaction.
        public Guid? FileProcessId { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public Guid? ModifiedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }

    public class App
    {
        /// <summary>
        /// The attribute is needed because AppKey does not match the Id naming convention, and Key
        /// in ConfigDictionary is marked for the same reason.
        /// </summary>
        [Key]
        public Guid AppKey { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public bool Active { get; set; }
        public int Status { get; set; }
    }

    public class ConfigDictionary
    {
        [Key]
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
