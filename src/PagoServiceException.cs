/*
 * Exception type whose message text PagoService compares with Constants to map known failures to
 * status 9.
 */
using System;

namespace Evsatia.PagoService
{
    public class PagoServiceException : Exception
    {
        public PagoServiceException(string message) : base(message)
        {

        }

        public PagoServiceException(string message, Exception ex) : base(message, ex)
        {

        }
    }
}
