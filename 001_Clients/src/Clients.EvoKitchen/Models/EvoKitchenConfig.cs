/*
 * Connection settings: Server becomes the REST base URL, and the whole object is passed to the
 * Authenticator.
 */
namespace Clients.EvoKitchen.Models;

public class EvoKitchenConfig
{
    public string Server { get; set; }
    
    public string Token { get; set; }
}
