/*
 * Escapes values for SQL text: Literal doubles each single quote for use inside quotes. Number
 * passes non-empty all-digit text bare and quotes anything else, so "0123" stays 0123 and "12a"
 * becomes '12a'.
 */
using System;
using System.Linq;

namespace Evsatia.PagoService.Logic
{
    internal static class SqlText
    {
        public static string Literal(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public static string Number(object value)
        {
            string text = Convert.ToString(value);
            if (text.Length > 0 && text.All(c => c >= '0' && c <= '9'))
            {
                return text;
            }
            return "'" + Literal(text) + "'";
        }
    }
}
