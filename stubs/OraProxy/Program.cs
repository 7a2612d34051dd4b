// Stand-in for the commercial system's Oracle proxy: a self-hosted WCF service with the two
// operations the payment service calls. Each command runs as given on MariaDB in Oracle mode,
// where the tables of oracle.sql stand for the commercial system's views.
using System;
using System.Configuration;
using System.Data;
using System.ServiceModel;
using System.Threading;
using MySqlConnector;

namespace OraProxy
{
    [ServiceContract]
    public interface IOraProxy
    {
        [OperationContract]
        object ExecuteScalar(string command);

        [OperationContract]
        DataSet GetDataSet(string command);
    }

    public class OraProxyService : IOraProxy
    {
        private static MySqlConnection Open()
        {
            var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["Oracle"].ConnectionString);
            connection.Open();
            // The pool resets the session on reuse, so the mode is set after every open.
            new MySqlCommand("SET sql_mode=ORACLE", connection).ExecuteNonQuery();
            return connection;
        }

        public object ExecuteScalar(string command)
        {
            using (var connection = Open())
            {
                var value = new MySqlCommand(command, connection).ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        public DataSet GetDataSet(string command)
        {
            using (var connection = Open())
            {
                var dataSet = new DataSet();
                new MySqlDataAdapter(command, connection).Fill(dataSet);
                return dataSet;
            }
        }
    }

    public static class Program
    {
        public static void Main()
        {
            var address = new Uri(ConfigurationManager.AppSettings["Address"]);
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 67108864 };
            using (var host = new ServiceHost(typeof(OraProxyService)))
            {
                host.AddServiceEndpoint(typeof(IOraProxy), binding, address);
                host.Open();
                Console.WriteLine("OraProxy stand-in listening on " + address);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
