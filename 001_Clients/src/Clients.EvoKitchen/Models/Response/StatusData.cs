/*
 * Status response body that maps snake_case keys. Missing numbers deserialize as zero.
 */
using Newtonsoft.Json;

namespace Clients.EvoKitchen.Models.Response;

public class StatusData
{
    [JsonProperty("id")] 
    public string Id { get; set; }

    [JsonProperty("paused_for")]
    public int PausedFor { get; set; }

    [JsonProperty("boosted_for")] 
    public int BoostedFor { get; set; }
}
