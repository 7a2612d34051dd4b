using Evsatia.PagoDataTypes.Contracts;
using Evsatia.PagoDataTypes.Models;
using System;

namespace Evsatia.PagoService.Dummies
{
    public class ValidationHandlerDummy : IPaymentValidationHandler
    {
        public ValidationResult FechaVencimientoMenorHoy(string contrato)
        {
            throw new NotImplementedException();
        }

        public ValidationResult RunAllValidation(string contrato)
        {
            // Valid is false for every input, so each contract gets the same rejection and
            // message.
            return new ValidationResult() { Valid = false, Message = "Le invitamos a que acuda a las oficinas comerciales" };
        }

        public ValidationResult ValidCortados(string contrato)
        {
            throw new NotImplementedException();
        }

        public ValidationResult ValidFecha(string contrato)
        {
            throw new NotImplementedException();
        }

        public ValidationResult ValidGestiones(string contrato)
        {
            throw new NotImplementedException();
        }

        public ValidationResult ValidImpagadaMayorDos(string contrato)
        {
            throw new NotImplementedException();
        }

        public ValidationResult ValidImpagadas(string contrato)
        {
            throw new NotImplementedException();
        }

        public ValidationResult ValidRafaga(string contrato)
        {
            // Only Valid is set, so Message keeps its default value.
            return new ValidationResult() { Valid = true};
        }
    }
}
