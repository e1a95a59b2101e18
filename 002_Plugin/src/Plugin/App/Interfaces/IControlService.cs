/*
 * Contract for reading and setting a PointStatus with a time value, and for checking whether
 * connecting to a server is available.
 */
using Plugin.App.Enums;

namespace Plugin.App.Interfaces
{
    public interface IControlService
    {
        (PointStatus status, int time) GetStatus();

        void SetStatus(PointStatus desiredStatus, int minutes, PointStatus currentStatus = PointStatus.Normal);

        bool IsConnectAvailable(string server);
    }
}
