/*
 * Declares the check that turns a contract number into a ValidationResult, and adds a Guid?
 * extension that is true only when a value is present and is not Guid.Empty.
 */
using Evsatia.PagoDataTypes.Models;

namespace Evsatia.PagoDataTypes.Contracts
{
    public interface IPaymentValidationHandler
    {
        ValidationResult RunAllValidation(string contrato);
    }
}

namespace Evsatia.PagoDataTypes.Extensions
{
    using System;

    public static class GuidExtensions
    {
        public static bool HasValidValue(this Guid? value)
        {
            return value.HasValue && value.Value != Guid.Empty;
        }
    }
}

// Namespaces imported by the service files that hold nothing they need.
namespace Evsatia.PagoDataTypes.Dtos { }
namespace Evsatia.PagoDataTypes.Enums { }
namespace Evsatia.PagoDataTypes.Models.Shared { }
namespace Evsatia.PagoService.Logic.mapping { }
