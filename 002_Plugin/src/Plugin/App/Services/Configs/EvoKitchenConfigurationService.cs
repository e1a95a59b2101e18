/*
 * Supplies the kitchen-config specifics to the shared configuration service: the base and user
 * file names, a default holding a placeholder server address, and a Load that passes the loaded
 * config through AuthHelper.AddToken with the front-office operation service before returning it.
 * Callers of Load therefore receive the config with the token already added.
 */
using Clients.EvoKitchen.Models;
using LazyCache;
using Plugin.App.Helpers;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App.Services.Configs
{
    public sealed class EvoKitchenConfigurationService : BaseConfigurationService<EvoKitchenConfig>
    {
        private readonly IOperationService _operationService;
        private readonly ILogger _logger;

        public EvoKitchenConfigurationService(
            IPluginIntegrationService integrationService, 
            IAppCache appCache,
            IOperationService operationService,
            ILogger logger
            ) : base(
            integrationService, 
            appCache,logger)
        {
            _operationService = operationService;
            _logger = logger;
        }

        /// <inheritdoc />
        protected override string BaseConfigFileName => "base.evo_kitchen_config.xml";

        /// <inheritdoc />
        protected override string ConfigFileName => "evo_kitchen_config.xml";
        public override EvoKitchenConfig Load()
        {
            // Saving in the configurator also goes through AddToken, so both loaded and saved
            // configs pass through the same helper.
            return AuthHelper.AddToken(base.Load(), _operationService, _logger);

        }

        /// <inheritdoc />
        protected override EvoKitchenConfig GetDefaultConfig()
        {
            var config = new EvoKitchenConfig
            {
                Server = "http://server.ru"
            };
            return config;
        }



    }

}
