/*
 * Settings response body. A missing flag deserializes as false.
 */
using Newtonsoft.Json;

namespace Clients.EvoKitchen.Models.Response;

public class SettingsData
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("update_menu_enabled")]
    public bool UpdateMenuEnabled { get; set; }
}
