using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evsatia.PagoDataLayer;
using PI.Utilities;

namespace Evsatia.CSB57.Logic
{
    /// <summary>
    /// Picks the paid transactions for a reconciliation file, stamped with the file's process id,
    /// and writes them as fixed-width lines with a closing totals line.
    /// </summary>
    public class FileHandler
    {
        public List<Transaction> GetPendingTransaction(Guid fileId)
        {
            using (var context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                var transactions = context.Transactions.Where(x => x.Status == 1001 && x.FileProcessId == null).OrderBy(x => x.CreatedDate).ToList();
                transactions.ForEach(x => x.FileProcessId = fileId);
                context.SaveChanges();
                return transactions;
            }
        }

        public List<Transaction> RollBackFileProcessId(Guid fileId)
        {
            using (var context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                var transactions = context.Transactions.Where(x => x.FileProcessId == fileId).ToList();
                transactions.ForEach(x => x.FileProcessId = null);
                context.SaveChanges();
                return transactions;
            }
        }

        public List<Transaction> GetProcessTransaction(Guid processId)
        {
            using (var context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                return context.Transactions.Where(x => x.FileProcessId == processId).OrderBy(x => x.CreatedDate).ToList();
            }
        }

        /// <summary>
        /// One line per transaction: ráfaga (40), amount in cents (12), payment date yyyyMMdd (8),
        /// authorisation (20); then a line with the count (8) and the total in cents (14).
        /// Aguas false writes the sanitation ráfaga and amount, leaving out transactions without one.
        /// </summary>
        public byte[] CreateFile(List<Transaction> transactions, string path, bool aguas)
        {
            var lines = new List<string>();
            long total = 0;
            foreach (var transaction in transactions)
            {
                var rafaga = aguas ? transaction.Rafaga : transaction.RafagaSaneamiento;
                if (string.IsNullOrEmpty(rafaga))
                {
                    continue;
                }

                var cents = (long)Math.Round((aguas ? transaction.Agua : transaction.Saneamiento).GetValueOrDefault() * 100m);
                total += cents;
                var date = (transaction.ClientDate ?? transaction.ServerDate).GetValueOrDefault();
                lines.Add(rafaga.PadRight(40) + cents.ToString("D12") + date.ToString("yyyyMMdd") + (transaction.CargoAutorizacion ?? string.Empty).PadRight(20));
            }

            lines.Add("TOTAL" + lines.Count.ToString("D8") + total.ToString("D14"));
            File.WriteAllLines(path, lines);
            return File.ReadAllBytes(path);
        }
    }
}
