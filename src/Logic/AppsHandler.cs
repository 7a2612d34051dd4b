/*
 * Authenticates a calling application. IsValidApp returns true only when User, AppKey and Password
 * are all non-empty and an Apps row matches the parsed AppKey, the hashed password and the user,
 * with Active set and Status 100.
 */
using Evsatia.PagoDataLayer;
using PI.Utilities;
using System;
using System.Linq;
using Evsatia.PagoDataTypes.Models;

namespace Evsatia.PagoService.Logic
{
    public class AppsHandler
    {
        public bool IsValidApp(AuthHeader authHeader)
        {
            using (var context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                if (string.IsNullOrEmpty(authHeader.User) || string.IsNullOrEmpty(authHeader.AppKey) || string.IsNullOrEmpty(authHeader.Password))
                {
                    return false;
                }

                // Parsing runs after the emptiness check, so a non-Guid AppKey throws
                // FormatException instead of returning false.
                var appKey = new Guid(authHeader.AppKey);
                var appPassword = SecurityHelper.Hash(authHeader.Password);

                return context.Apps.Where(x => x.AppKey == appKey &&
                                                 x.Active == true &&
                                                 x.Password == appPassword &&
                                                 x.User == authHeader.User &&
                                                 x.Status == 100).Any();
            }
        }
    }
}
