/*
 * Contract for a ping that returns no result.
 */
namespace Clients.EvoKitchen.Interfaces;
public interface IPingClient
{
    void SendPing();
}
