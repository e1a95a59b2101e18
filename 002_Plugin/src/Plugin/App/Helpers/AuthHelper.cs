/*
 * Copies the host restaurant's id into an EvoKitchen config as its token, then hands back the same
 * config object, changed in place.
 */
using System;
using Clients.EvoKitchen.Models;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App.Helpers
{
    public static class AuthHelper
    {
        /// <summary>Sets the config's token to the id of iikoFront's host restaurant.</summary>
        public static EvoKitchenConfig AddToken(EvoKitchenConfig config, IOperationService operationService, ILogger logger)
        {
            try
            {
                config.Token = operationService.GetHostRestaurant().Id.ToString();
            }
            catch (Exception ex)
            {
                // Any exception, a null restaurant included, is only logged, so the token keeps
                // its earlier value.
                logger.Error(ex, "Не удалось получить токен ресторана: {ErrorMessage}", ex.Message);
            }

            return config;
        }
    }
}
