/*
 * Reads a string setting from the ConfigDictionary table by exact key. A missing key throws an
 * Exception instead of returning null, so callers must handle absent configuration.
 */
using Evsatia.PagoDataLayer;
using PI.Utilities;
using System;
using System.Linq;

namespace Evsatia.PagoService.Logic
{
    public class ConfigHandler
    {
        public string GetStringConfig(string key)
        {
            using (var context = new EvsatiaPagoContext(ConfigHelper.ConnectionString))
            {
                var configuration = context.ConfigDictionary.FirstOrDefault(x => x.Key == key);

                if (configuration == null)
                {
                    throw new Exception("requested configuration does not exists");
                }

                return configuration.Value;
            }
        }
    }
}
