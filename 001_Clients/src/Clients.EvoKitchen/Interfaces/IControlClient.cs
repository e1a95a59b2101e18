/*
 * Remote controls for the restaurant plugin; ControlClient returns null instead of throwing when a
 * call fails, so callers check responses.
 */
using Clients.EvoKitchen.Models.Response;
using RestSharp;

namespace Clients.EvoKitchen.Interfaces;
public interface IControlClient
{
    RestResponse Boost(int minutes);
    
    RestResponse Pause(int minutes);
    
    RestResponse Resume();

    RestResponse UnBoost();
    
    RestResponse<StatusData> GetStatus();

    RestResponse<StatusData> CheckConnection(string server);
}
