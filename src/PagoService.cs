/*
 * Main payment service. Every operation except validContract first checks the AuthHeader with the
 * shared AppsHandler; on failure it returns status 9 with "Aplicación invalida". Valid calls go to
 * the handlers held by HandlerHelper. BalanceAccount and PrepareTransaction both run GetBalance
 * and then PrepareTransaction, feeding it the rafaga and due date just read, and map the paid or
 * in-progress PagoServiceException to status 9. The remaining operations forward to the
 * transaction or apply handlers and return their responses.
 */
using Evsatia.PagoDataTypes.Contracts;
using Evsatia.PagoDataTypes.Dtos;
using Evsatia.PagoDataTypes.Enums;
using Evsatia.PagoDataTypes.Extensions;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataTypes.Models.Shared;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using Evsatia.PagoService.Logic;
using Evsatia.PagoService.Logic.Helpers;
using Evsatia.PagoService.OraProxyService;
using PI.Utilities;
using System.Data.Entity;

namespace Evsatia.PagoService
{
    public class PagoService : IPagoService
    {
        public ApplyTransactionResponse ApplyTransaction(ApplyTransactionRequest request)
        {
            var response = new ApplyTransactionResponse();

            if (HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                // The handler's response replaces this one. Exceptions from the handler, such as
                // the INVALID_CLIENT one, are not caught here.
                response = HandlerHelper.applyTransactionHandler.ApplyTransaction(request);
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = "Aplicación invalida";
            }

            return response;
        }

        public BalanceAccountResponse BalanceAccount(BalanceAccountRequest request)
        {
            var response = new BalanceAccountResponse();

            if (HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {

                response = HandlerHelper.balanceAccountHandler.GetBalance(request.Account);

                // Preparation runs only when the balance succeeded; any other status returns the
                // balance response as it is.
                if (response.StatusCode == 0)
                {
                    try
                    {
                        // The prepared data is attached to the balance response. Rafaga and
                        // FechaVencimiento come from the balance just computed, not from the
                        // request.
                        response.PrepareTransactionData = HandlerHelper.prepareTransactionHandler.PrepareTransaction(new PrepareTransactionRequest()
                        {
                            Account = request.Account,
                            AuthHeader = request.AuthHeader,
                            ClientTransactionId = request.ClientTransactionId,
                            Rafaga = response.Rafaga,
                            FechaVencimiento = response.FechaVencimiento
                        }, response);
                    }
                    catch (PagoServiceException e)
                    {
                        // Only the paid and in-progress messages change the status to 9. A
                        // PagoServiceException with any other message is still caught here and
                        // leaves the balance response with status 0.
                        if (e.Message == Constants.RAFAGA_PAGADA)
                        {
                            response.StatusCode = 9;
                            response.StatusMessage = Constants.RAFAGA_PAGADA;
                        }

                        if (e.Message == Constants.RAFAGA_ENPROCESO)
                        {
                            response.StatusCode = 9;
                            response.StatusMessage = Constants.RAFAGA_ENPROCESO;
                        }
                                                                    
                    }
                }
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = "Aplicación invalida";
            }

            return response;

        }

        public PrepareTransactionResponse PrepareTransaction(PrepareTransactionRequest request)
        {
            var response = new PrepareTransactionResponse();

            if (HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                // The balance is recomputed on every call, so preparation uses the invoice data
                // just read.
                var balance = HandlerHelper.balanceAccountHandler.GetBalance(request.Account);

                if (balance.StatusCode == 0)
                {
                    try
                    {
                        // Overwrites any Rafaga and FechaVencimiento the caller sent with the
                        // values from the balance.
                        request.Rafaga = balance.Rafaga;
                        request.FechaVencimiento = balance.FechaVencimiento;
                        response = HandlerHelper.prepareTransactionHandler.PrepareTransaction(request, balance);
                    }
                    catch (PagoServiceException e) when (e.Message == Constants.RAFAGA_PAGADA || e.Message == Constants.RAFAGA_ENPROCESO)
                    {
                        response.StatusCode = 9;
                        response.StatusMessage = e.Message;
                    }
                }
                else
                {
                    // A failed balance passes its message through, for example the up-to-date
                    // message when nothing is owed.
                    response.StatusCode = 9;
                    response.StatusMessage = balance.StatusMessage;
                }
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = "Aplicación invalida";
            }

            return response;
        }

        public PrepareTransactionResponse MarkInProgess(PrepareTransactionRequest request)
        {
            var response = new PrepareTransactionResponse();

            if (HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                // A null ClientTransactionId is passed as its type's default value.
                response = HandlerHelper.transactionHandler.MarkInProgress(request.ClientTransactionId.GetValueOrDefault());
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = "Aplicación invalida";
            }

            return response;
        }

        public PrepareTransactionResponse UnMarkInProgess(PrepareTransactionRequest request)
        {
            var response = new PrepareTransactionResponse();

            if (HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                response = HandlerHelper.transactionHandler.UnMarkInProgress(request.ClientTransactionId.GetValueOrDefault());
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = "Aplicación invalida";
            }

            return response;
        }

        public TransactionListResponse TransactionList(TransactionListRequest request)
        {
            var response = new TransactionListResponse();

            if (HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                // The whole request, including its AuthHeader, goes to GetTransactionList.
                response = HandlerHelper.transactionHandler.GetTransactionList(request);
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = "Aplicación invalida";
            }

            return response;
        }

        public TransactionListResponse TransactionListByDate(TransactionListByDateRequest request)
        {
            var response = new TransactionListResponse();

            if (HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                response = HandlerHelper.transactionHandler.GetTransactionByDateList(request);
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = "Aplicación invalida";
            }

            return response;
        }

        public GetTransactionResponse GetTransaction(GetTransactionRequest request)
        {
            var response = new GetTransactionResponse();

            if (HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                // Only Transaction is set on success; StatusCode and StatusMessage keep the values
                // of a new GetTransactionResponse.
                response.Transaction = HandlerHelper.transactionHandler.GetTransaction(request.EvsatiaNativeId);
            }
            else
            {
                response.StatusCode = 9;
                response.StatusMessage = "Aplicación invalida";
            }

            return response;
        }

        public ValidContractResponse validContract(ValidContractRequest request)
        {
            // Runs without the AuthHeader check. The validator's Valid flag maps to status 0 with
            // an empty message, and otherwise to status 9 with the validator's message.
            var validResult = HandlerHelper.paymentValidationHandler.ValidContract(request.Account, request.Consecutive);

            if (validResult.Valid)
            {

                return new ValidContractResponse()
                {
                    Account = request.Account,
                    StatusCode = 0,
                    StatusMessage = string.Empty
                };
            }

            return new ValidContractResponse()
            {
                Account = request.Account,
                StatusCode = 9,
                StatusMessage = validResult.Message
            };
        }
    }
}
