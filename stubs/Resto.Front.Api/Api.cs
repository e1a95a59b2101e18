// Stand-in for iikoFront's API (Resto.Front.Api), which no registry serves: the services the plug-in calls.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static IOperationService Operations { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message, Exception exception);
    }

    public interface IFrontPlugin : IDisposable { }

    public interface IRestaurant
    {
        Guid Id { get; }
    }

    public interface IOperationService
    {
        IReadOnlyList<IOrder> GetOrders(bool includeDeleted = false, bool includeDeliveryOrders = false);
        IRestaurant GetHostRestaurant();
        IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);
    }

    public interface IPluginIntegrationService
    {
        string GetConfigsDirectoryPath();
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager { }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) => ModuleId = moduleId;

        public int ModuleId { get; }
    }
}

namespace System.Runtime.CompilerServices
{
    // Lets the host's records compile for net48.
    internal static class IsExternalInit { }
}
