/*
 * Answers whether a contract may pay by running COUNT or row queries against Oracle views through
 * OraProxyClient. Each check opens its own client and returns a ValidationResult that starts in
 * one state (usually invalid with a message). The check changes that state only when the scalar
 * parses as an integer or rows are found. RunAllValidation first requires the contract check to
 * pass, then runs the config-enabled checks in a fixed order. It ANDs their Valid flags and keeps
 * the first non-empty message.
 */
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoService.OraProxyService;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evsatia.PagoService.Logic
{
    public class PaymentValidationHandler : Evsatia.PagoDataTypes.Contracts.IPaymentValidationHandler
    {
        /// <summary>
        /// The digit check runs first, and the consecutive check runs only if it passes. A failure
        /// returns the failing step's result with its own message.
        /// </summary>
        public ValidationResult ValidContract(string contrato, string consecutive = null)
        {
            ValidationResult result = ValidaDigito(contrato);
            if (result.Valid)
            {
                result = ValidaConsecutivo(contrato, consecutive);
            }
            return result;

        }

        /// <summary>
        /// A null or empty consecutive counts v_contador rows for the contract alone. Otherwise
        /// both CNTTNUM and CONTNUMERO must match. The result is valid when the count is at least
        /// 1.
        /// </summary>
        private static ValidationResult ValidaConsecutivo(string contrato, string consecutive)
        {
            string commandValidaContrato = string.Empty;
            if (string.IsNullOrEmpty(consecutive))
            {
                commandValidaContrato = string.Format("SELECT COUNT(*) FROM v_contador WHERE CNTTNUM='{0}'", SqlText.Literal(contrato));
            }
            else
            {
                commandValidaContrato = string.Format("SELECT COUNT(*) FROM v_contador WHERE CNTTNUM='{0}' AND CONTNUMERO='{1}'", SqlText.Literal(contrato), SqlText.Literal(consecutive));
            }

            ValidationResult result = new ValidationResult()
            {
                Valid = false, Message = Constants.MEDIDOR_INVALIDO
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                var dsResult = oraProxy.ExecuteScalar(commandValidaContrato);
                Int32 validaContratoResult = 1;
                // On a failed parse TryParse sets the out value to 0, but the block is skipped, so
                // the result stays invalid with its initial message.
                if (Int32.TryParse(dsResult.ToString(), out validaContratoResult))
                {
                    result.Valid = validaContratoResult > 0;
                    if (result.Valid)
                    {
                        result.Message = string.Empty;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Counts V_DIGITOV rows with ESTADO=1 for the contract. Any positive count passes, and
        /// zero or an unparsable scalar leaves CONTRATO_INVALIDO.
        /// </summary>
        private static ValidationResult ValidaDigito(string contrato)
        {
            string commandValidaContrato = string.Format("SELECT COUNT(*) FROM V_DIGITOV WHERE ESTADO=1 AND POLIZA='{0}'", SqlText.Literal(contrato));
            ValidationResult result = new ValidationResult()
            {
                Valid = false, Message = Constants.CONTRATO_INVALIDO
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                var dsResult = oraProxy.ExecuteScalar(commandValidaContrato);
                Int32 validaContratoResult = 1;
                if (Int32.TryParse(dsResult.ToString(), out validaContratoResult))
                {
                    result.Valid = validaContratoResult > 0;
                    if (result.Valid)
                    {
                        result.Message = string.Empty;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This check is inverted. The contract passes only when V_GESTACTIVAS has no row for it,
        /// so a count of 1 or more keeps PASE_A_VENTANILLA.
        /// </summary>
        public ValidationResult ValidGestiones(string contrato)
        {
            string commandValidaContrato = string.Format("SELECT COUNT(*) FROM V_GESTACTIVAS WHERE FACCNTTNUM='{0}'", SqlText.Literal(contrato));
            ValidationResult result = new ValidationResult()
            {
                Valid = false, Message = Constants.PASE_A_VENTANILLA
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {

                var dsResult = oraProxy.ExecuteScalar(commandValidaContrato);
                Int32 validaContratoResult = 1;
                if (Int32.TryParse(dsResult.ToString(), out validaContratoResult))
                {
                    result.Valid = validaContratoResult < 1;
                    if (result.Valid)
                    {
                        result.Message = string.Empty;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This check is also inverted. It passes only when v_cortados has zero rows for the
        /// contract.
        /// </summary>
        public ValidationResult ValidCortados(string contrato)
        {
            string commandValidaContrato = string.Format("SELECT COUNT(*) FROM v_cortados WHERE CNTTNUM = '{0}'", SqlText.Literal(contrato));
            ValidationResult result = new ValidationResult()
            {
                Valid = false, Message = Constants.PASE_A_VENTANILLA
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                var dsResult = oraProxy.ExecuteScalar(commandValidaContrato);
                Int32 validaContratoResult = 1;
                if (Int32.TryParse(dsResult.ToString(), out validaContratoResult))
                {
                    result.Valid = validaContratoResult < 1;
                    if (result.Valid)
                    {
                        result.Message = string.Empty;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The starting message is cleared at once, so an unparsable first count returns invalid
        /// with an empty message.
        /// </summary>
        public ValidationResult ValidImpagadas(string contrato)
        {
            ValidationResult result = new ValidationResult()
            {
                Valid = false, Message = Constants.PASE_A_VENTANILLA
            };
            result.Message = string.Empty;
            int cantidadImpagadas = 1;
            string command = string.Format("SELECT COUNT(*) FROM v_impagadas WHERE faccnttnum='{0}' AND facsocpro = '1'", SqlText.Literal(contrato));
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                if (int.TryParse(oraProxy.ExecuteScalar(command).ToString(), out cantidadImpagadas))
                {
                    // Zero facsocpro '1' rows fail with AL_CORRIENTE. A second count on the same
                    // open client replaces that message with PASE_A_VENTANILLA when any facsocpro
                    // '2' row exists. For example, counts of 0 and then 3 give invalid with
                    // PASE_A_VENTANILLA.
                    if (cantidadImpagadas == 0)
                    {
                        result.Valid = false;
                        result.Message = Constants.AL_CORRIENTE;
                        command = string.Format("SELECT COUNT(*) FROM v_impagadas WHERE faccnttnum='{0}' AND facsocpro = '2'", SqlText.Literal(contrato));
                        if (int.TryParse(oraProxy.ExecuteScalar(command).ToString(), out cantidadImpagadas) && cantidadImpagadas > 0)
                        {
                            result.Message = Constants.PASE_A_VENTANILLA;
                        }
                        return result;
                    }
                    else
                    {
                        result.Valid = true;
                        result.Message = string.Empty;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// This defaults to valid, so a contract with no matching row passes.
        /// </summary>
        public ValidationResult ValidRafaga(string contrato)
        {
            // Oracle assigns ROWNUM only to rows that pass the outer filters, in the inner
            // FACFECVTO DESC order. ROWNUM = 1 therefore yields the contract's facsocpro 1 row
            // with the latest due date.
            string command = string.Format("SELECT * FROM(SELECT * FROM v_impagadas ORDER BY FACFECVTO DESC) WHERE FACSOCPRO = 1 AND ROWNUM = 1 AND FACCNTTNUM={0}", SqlText.Number(contrato));
            ValidationResult result = new ValidationResult()
            {
                Valid = true, Message = string.Empty
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                var dsResult = oraProxy.GetDataSet(command);
                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    var items = dsResult.Tables[0];
                    // That latest row passes only when REFRAFAGA holds a value. A NULL there gives
                    // PASE_A_VENTANILLA.
                    if (items.Rows[0]["REFRAFAGA"] != System.DBNull.Value)
                    {
                        result.Valid = true;
                        result.Message = string.Empty;
                        return result;
                    }
                    else
                    {
                        result.Valid = false;
                        result.Message = Constants.PASE_A_VENTANILLA;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This starts valid, so zero or one row passes, and so do three or more rows.
        /// </summary>
        public ValidationResult ValidFecha(string contrato)
        {
            string command = string.Format("SELECT * FROM v_impagadas WHERE faccnttnum='{0}' AND facsocpro = '1' ORDER BY FACFECVTO DESC", SqlText.Literal(contrato));
            ValidationResult result = new ValidationResult()
            {
                Valid = true, Message = string.Empty
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                var dsResult = oraProxy.GetDataSet(command);
                DateTime hoy = DateTime.Now;
                var items = dsResult.Tables[0];
                if (items.Rows.Count > 2)
                {
                    result.Valid = true;
                    result.Message = string.Empty;
                    return result;
                }
                else if (items.Rows.Count == 2)
                {
                    // With exactly two rows, row 0 has the later due date, and it is compared with
                    // the current date and time. A FACFECVTO of today at 00:00 is earlier than any
                    // later moment today, so it fails.
                    if (((DateTime)items.Rows[0]["FACFECVTO"]) >= hoy)
                    {
                        result.Valid = true;
                        result.Message = string.Empty;
                        return result;
                    }
                    else
                    {
                        result.Valid = false;
                        result.Message = Constants.PASE_A_VENTANILLA;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This passes only for a parsed count of 0, 1 or 2. A count of 3 or more, or an unparsable
        /// scalar, keeps PASE_A_VENTANILLA.
        /// </summary>
        public ValidationResult ValidImpagadaMayorDos(string contrato)
        {
            string commandValidaContrato = string.Format("SELECT COUNT(*) FROM v_impagadas WHERE faccnttnum='{0}' AND facsocpro = '1'", SqlText.Literal(contrato));
            ValidationResult result = new ValidationResult()
            {
                Valid = false, Message = Constants.PASE_A_VENTANILLA
            };
            using (OraProxyClient oraProxy = new OraProxyClient())
            {
                var dsResult = oraProxy.ExecuteScalar(commandValidaContrato);
                Int32 validaContratoResult = 1;
                if (Int32.TryParse(dsResult.ToString(), out validaContratoResult) && validaContratoResult < 3)
                {
                    result.Valid = true;
                    result.Message = string.Empty;
                }
            }
            return result;
        }

        public ValidationResult RunAllValidation(string contrato)
        {
            ValidationResult validations = new ValidationResult();
            // This calls ValidContract without a consecutive, so the v_contador step counts by
            // contract only.
            ValidationResult validationResult = ValidContract(contrato);
            if (!validationResult.Valid)
            {
                return validationResult;
            }

            ConfigHandler configHandler = new ConfigHandler();
            List<string> messages = new List<string>();
            validations.Valid = true;
            // Each check is skipped only when its config value is exactly "0". All enabled checks
            // run even after one fails, so every message is collected.
            if (!configHandler.GetStringConfig("ValidarCortados").Equals("0"))
            {
                ValidationResult result = ValidCortados(contrato);
                messages.Add(result.Message);
                validations.Valid = validations.Valid && result.Valid;
            }

            if (!configHandler.GetStringConfig("ValidFecha").Equals("0"))
            {
                ValidationResult result = ValidFecha(contrato);
                messages.Add(result.Message);
                validations.Valid = validations.Valid && result.Valid;
            }

            if (!configHandler.GetStringConfig("ValidGestiones").Equals("0"))
            {
                ValidationResult result = ValidGestiones(contrato);
                messages.Add(result.Message);
                validations.Valid = validations.Valid && result.Valid;
            }


            if (!configHandler.GetStringConfig("ValidImpagadaMayorDos").Equals("0"))
            {
                ValidationResult result = ValidImpagadaMayorDos(contrato);
                messages.Add(result.Message);
                validations.Valid = validations.Valid && result.Valid;
            }

            if (!configHandler.GetStringConfig("ValidImpagadas").Equals("0"))
            {
                ValidationResult result = ValidImpagadas(contrato);
                messages.Add(result.Message);
                validations.Valid = validations.Valid && result.Valid;
            }

            if (!configHandler.GetStringConfig("ValidRafaga").Equals("0"))
            {
                ValidationResult result = ValidRafaga(contrato);
                messages.Add(result.Message);
                validations.Valid = validations.Valid && result.Valid;
            }

            // Valid checks add empty messages, so this picks the first failure in check order, or
            // null when none failed. If Cortados fails first, its PASE_A_VENTANILLA wins over a
            // later AL_CORRIENTE.
            validations.Message = messages.FirstOrDefault(x => !string.IsNullOrEmpty(x));

            return validations;
        }
    }
}
