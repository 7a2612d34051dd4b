/*
 * Exposes three authenticated operations over conciliation files. CreateFile gathers pending
 * transactions under a new FileId and builds two text files from them. GetFile rebuilds one file
 * for an existing process id, and GetTransactionsInFile lists that process's transactions. Each
 * call first checks the AuthHeader through the shared AppsHandler, then works through a new
 * FileHandler. File building writes to a Guid-named .txt under the application's temp folder,
 * takes the bytes that FileHandler.CreateFile returns, and then deletes the file.
 */
using System.Collections.Generic;
using System.Linq;
using Evsatia.PagoDataTypes.Dtos;
using Evsatia.PagoDataTypes.Models;
using Evsatia.PagoDataLayer;
using PI.Utilities;
using Evsatia.PagoDataTypes.Models.Shared;
using Evsatia.PagoDataTypes.Contracts;
using Evsatia.PagoDataTypes.Requests;
using Evsatia.PagoDataTypes.Responses;
using System;
using Evsatia.PagoService.Logic.Helpers;
using System.IO;
using Evsatia.CSB57.Logic;
using System.Web;
using System.Web.Hosting;

namespace Evsatia.PagoService
{
    public class CSB57 : ICSB57
    {

        public ConciliationFileResponse CreateFile(ConciliationFileRequest request)
        {
            // Starts as failure (9, "incompleto"), and only the path with pending transactions
            // switches it to 0, so an early return or an empty batch reports failure.
            var response = new ConciliationFileResponse() { StatusCode = 9, StatusMessage = "incompleto" };

            if (!HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                response.StatusMessage = "Aplicación invalida";
                return response;
            }
      
            var handler = new FileHandler();

            var transactions = new List<Transaction>();

            // The FileId is assigned before the try so the catch can hand the same id to
            // RollBackFileProcessId that GetPendingTransaction received.
            response.FileId = Guid.NewGuid();

            try
            {
                transactions = handler.GetPendingTransaction(response.FileId);
                // A fresh Guid name gives each call its own temporary file under temp/.
                var fileName = Guid.NewGuid().ToString();

                if (!Directory.Exists(Path.Combine(HostingEnvironment.ApplicationPhysicalPath, $"temp/")))
                {
                    Directory.CreateDirectory(Path.Combine(HostingEnvironment.ApplicationPhysicalPath, $"temp/"));
                }
                
                var file = Path.Combine(HostingEnvironment.ApplicationPhysicalPath, $"temp/"+ fileName + ".txt");

                if (transactions.Any())
                {
                    // Both calls write to the same path with the flag flipped: true yields the
                    // bytes stored as FileData, false those stored as FileDataSaneamiento; GetFile
                    // picks the same flag from request.Aguas.
                    var fileData = handler.CreateFile(transactions, file, true);
                    var fileDataSaneamiento = handler.CreateFile(transactions, file, false);
                    response.FileData = fileData;
                    response.FileDataSaneamiento = fileDataSaneamiento;
                    response.StatusCode = 0;
                    response.StatusMessage = string.Empty;

                    // The temporary file is removed only after both byte arrays have been taken.
                    File.Delete(file);
                }
                else
                {
                    response.StatusMessage = "No hay transacciones pendientes";
                }
               
            }
            catch (Exception e)
            {
                // Any exception, including one thrown by GetPendingTransaction itself, ends in
                // status 9 with the exception's message text.
                transactions = handler.RollBackFileProcessId(response.FileId);
                response.StatusCode = 9;
                response.StatusMessage = e.Message;
            }


            return response;
        }

        public byte[] GetFile(ConciliationGetFileRequest request)
        {
            if (!HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                // The result is a byte array with no status field, so an invalid app gets null.
                return null;
            }

            var handler = new FileHandler();

            // No FileId is created here: transactions are read by the existing ProcessId, nothing
            // is rolled back, and exceptions reach the caller.
            var transactions = handler.GetProcessTransaction(request.ProcessId);

            var fileName = Guid.NewGuid().ToString();

            if (!Directory.Exists(Path.Combine(HostingEnvironment.ApplicationPhysicalPath, $"temp/")))
            {
                Directory.CreateDirectory(Path.Combine(HostingEnvironment.ApplicationPhysicalPath, $"temp/"));
            }

            var file = Path.Combine(HostingEnvironment.ApplicationPhysicalPath, $"temp/" + fileName + ".txt");

            byte[] fileData = null;
            if (request.Aguas)
            {
                fileData = handler.CreateFile(transactions, file, true);
            }
            else
            {
                fileData = handler.CreateFile(transactions, file, false);
            }


            File.Delete(file);

            return fileData;

        }

        public TransactionListResponse GetTransactionsInFile(ConciliationGetFileRequest request)
        {
            var response = new TransactionListResponse() { StatusCode = 9, StatusMessage = "incompleto" };

            if (!HandlerHelper.appsHandler.IsValidApp(request.AuthHeader))
            {
                response.StatusMessage = "Aplicación invalida";
                return response;
            }

            var handler = new FileHandler();

            var transactions = handler.GetProcessTransaction(request.ProcessId);

            // Copies twelve fields from each stored transaction into a TransactionModel; fields
            // not listed here are not returned.
            transactions.ForEach((x) =>
            {
                var t = new TransactionModel();
                t.Account = x.Account;
                t.EvsatiaNativeId = x.EvsatiaNativeId;
                t.Agua = x.Agua;
                t.Amount = x.Amount;
                t.ClientDate = x.ClientDate;
                t.ClientId = x.ClientId;
                t.CreatedDate = x.CreatedDate;
                t.ModifiedDate = x.ModifiedDate;
                t.Rafaga = x.Rafaga;
                t.Saneamiento = x.Saneamiento;
                t.ServerDate = x.ServerDate;
                t.TransactionOrigin = x.TransactionOrigin;

                response.Transactions.Add(t);
            });

            // Success is reported even when the process has no transactions; the list is then
            // empty.
            response.StatusCode = 0;
            response.StatusMessage = string.Empty;
            return response;
        }
    }

 }
