using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.ServiceModel;
using Evsatia.PagoDataTypes.Models;
using MySqlConnector;
using PI.Utilities;

// Some tests change configuration rows or count on the whole transactions table.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Evsatia.PagoService.Tests
{
    /// <summary>
    /// Reaches the services that start.sh serves on 127.0.0.1:8080, and seeds rows in the Oracle
    /// stand-in (MariaDB) and in the service's own SQLite database.
    /// </summary>
    public static class Hosted
    {
        private static readonly Random random = new Random();

        public static T Service<T>(string name)
        {
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 67108864 };
            return new ChannelFactory<T>(binding, new EndpointAddress("http://127.0.0.1:8080/" + name + ".svc")).CreateChannel();
        }

        public static void Ora(string sql, params object[] values)
        {
            Execute(new MySqlConnection("Server=127.0.0.1;Database=ORA;User ID=oraproxy;Password=oraproxy"), sql, values);
        }

        public static void Own(string sql, params object[] values)
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }

            Execute(new SQLiteConnection("Data Source=" + Path.Combine(root, "web/App_Data/evsatia.db") + ";BinaryGUID=False;BusyTimeout=10000"), sql, values);
        }

        private static void Execute(DbConnection connection, string sql, object[] values)
        {
            using (connection)
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                for (var i = 0; i < values.Length; i++)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Registers a client app with the password "secret".
        /// </summary>
        public static AuthHeader NewApp()
        {
            var key = Guid.NewGuid().ToString();
            Own("INSERT INTO Apps (AppKey, User, Password, Active, Status) VALUES (@p0, 'bank', @p1, 1, 100)", key, SecurityHelper.Hash("secret"));
            return new AuthHeader { User = "bank", AppKey = key, Password = "secret" };
        }

        /// <summary>
        /// A fresh six-digit contract with nothing about it in the stand-in.
        /// </summary>
        public static string NewContract()
        {
            var contract = random.Next(100000, 999999).ToString();
            foreach (var table in new[] { "v_impagadas WHERE FACCNTTNUM", "v_contador WHERE CNTTNUM", "V_DIGITOV WHERE POLIZA", "V_GESTACTIVAS WHERE FACCNTTNUM", "v_cortados WHERE CNTTNUM", "V_EMAIL WHERE CNTTNUM", "V_AVISOS WHERE CNTTNUM", "V_FACTURAXML WHERE FACCNTTNUM", "ORACAJ.V_HISTORIAL WHERE POCPOLNUM" })
            {
                Ora("DELETE FROM " + table + " = @p0", contract);
            }
            return contract;
        }

        /// <summary>
        /// A valid contract (meter "M" + contract) with one unpaid water invoice and, when
        /// saneamientoCents is given, one unpaid sanitation invoice. Returns the contract.
        /// </summary>
        public static string PayableContract(int aguaCents, int? saneamientoCents)
        {
            var contract = NewContract();
            Ora("INSERT INTO V_DIGITOV (POLIZA, ESTADO) VALUES (@p0, 1)", contract);
            Ora("INSERT INTO v_contador (CNTTNUM, CONTNUMERO) VALUES (@p0, @p1)", contract, "M" + contract);
            Invoice(contract, 1, aguaCents);
            if (saneamientoCents.HasValue)
            {
                Invoice(contract, 2, saneamientoCents.Value);
            }
            return contract;
        }

        public static void Invoice(string contract, int socpro, int cents)
        {
            // Characters 15 to 23 of a ráfaga carry its amount in cents.
            var rafaga = contract + random.Next(10000000, 99999999) + cents.ToString("D9") + socpro;
            Ora("INSERT INTO v_impagadas (FACCNTTNUM, FACSOCPRO, REFRAFAGA, PRSNOMBRE, PRSPRIAPEL, POCANNO, POCPERIODO, FACIMPORTE, FACFECFACT, FACFECVTO) VALUES (@p0, @p1, @p2, 'Ana', 'Lopez', 2026, 11, @p3, @p4, @p5)",
                contract, socpro, rafaga, cents / 100m, DateTime.Today.AddDays(-20), DateTime.Today.AddDays(10));
        }
    }
}
