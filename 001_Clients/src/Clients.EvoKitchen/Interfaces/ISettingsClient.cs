/*
 * Contract for reading settings as a typed response.
 */
using Clients.EvoKitchen.Models.Response;
using RestSharp;

namespace Clients.EvoKitchen.Interfaces;
public interface ISettingsClient
{
    RestResponse<SettingsData> GetSettings();
}
