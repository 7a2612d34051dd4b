/*
 * Keeps one shared instance of each logic handler and hands it out through a static property,
 * building it with new on the first read. Every caller in the process gets the same object for a
 * given handler type. Any state a handler keeps therefore lasts for the life of the process and is
 * shared across service calls. Nothing here replaces or clears an instance once it exists.
 */
namespace Evsatia.PagoService.Logic.Helpers
{
    public static class HandlerHelper
    {
        /// <summary>
        /// The backing fields start null, and each is set only by its own property's getter.
        /// </summary>
        private static BalanceAccountHandler _balanceAccountHandler;
        private static PaymentValidationHandler _paymentValidationHandler;
        private static PrepareTransactionHandler _prepareTransactionHandler;
        private static ApplyTransactionHandler _applyTransactionHandler;
        private static TransactionHandler _transactionHandler;
        private static AppsHandler _appsHandler;
        private static HistorialConsumoHandler _historialConsumoHandler;
        private static FacturasPendientesHandler _facturasPendientesHandler;
        private static ContratoEmailHandler _contratoEmailHandler;

        /// <summary>
        /// Property names match the field names without the underscore, so callers reach handlers
        /// as HandlerHelper.balanceAccountHandler and so on.
        /// </summary>
        public static BalanceAccountHandler balanceAccountHandler
        {
            get
            {
                // The field is null only before the first read. That read runs the constructor;
                // later reads skip to the return and get the same object.
                if (_balanceAccountHandler == null)
                {
                    _balanceAccountHandler = new BalanceAccountHandler();
                }
                return _balanceAccountHandler;
            }
        }

        public static PaymentValidationHandler paymentValidationHandler
        {
            get
            {
                if (_paymentValidationHandler == null)
                {
                    _paymentValidationHandler = new PaymentValidationHandler();
                }
                return _paymentValidationHandler;
            }
        }

        public static PrepareTransactionHandler prepareTransactionHandler
        {
            get
            {
                if (_prepareTransactionHandler == null)
                {
                    _prepareTransactionHandler = new PrepareTransactionHandler();
                }
                return _prepareTransactionHandler;
            }
        }


        public static ApplyTransactionHandler applyTransactionHandler
        {
            get
            {
                if (_applyTransactionHandler == null)
                {
                    _applyTransactionHandler = new ApplyTransactionHandler();
                }
                return _applyTransactionHandler;
            }
        }

        public static TransactionHandler transactionHandler
        {
            get
            {
                if (_transactionHandler == null)
                {
                    _transactionHandler = new TransactionHandler();
                }
                return _transactionHandler;
            }
        }

        public static AppsHandler appsHandler
        {
            get
            {
                if (_appsHandler == null)
                {
                    _appsHandler = new AppsHandler();
                }
                return _appsHandler;
            }
        }

        public static HistorialConsumoHandler historialConsumoHandler
        {
            get
            {
                if (_historialConsumoHandler == null)
                {
                    _historialConsumoHandler = new HistorialConsumoHandler();
                }
                return _historialConsumoHandler;
            }
        }

        public static FacturasPendientesHandler facturasPendientesHandler
        {
            get
            {
                if (_facturasPendientesHandler == null)
                {
                    _facturasPendientesHandler = new FacturasPendientesHandler();
                }
                return _facturasPendientesHandler;
            }
        }

        /// <summary>
        /// This property follows the same pattern as the others, so adding a handler means adding a
        /// null backing field and a property shaped like this one.
        /// </summary>
        public static ContratoEmailHandler contratoEmailHandler
        {
            get
            {
                if (_contratoEmailHandler == null)
                {
                    _contratoEmailHandler = new ContratoEmailHandler();
                }
                return _contratoEmailHandler;
            }
        }
    }
}
