/*
 * Wraps the kitchen control client to read and change whether the point runs normally, is paused
 * or is boosted. GetStatus turns the client's pause and boost counters into a PointStatus plus the
 * remaining time, and falls back to Normal on any error. SetStatus picks one client call from the
 * desired status and, when returning to Normal, also from the current status. IsConnectAvailable
 * probes a server address. The configurator view model calls SetStatus and then reads the result
 * back through GetStatus.
 */
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models.Response;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using RestSharp;
using Serilog;
using System;
using System.Net;

namespace Plugin.App.Services
{
    public sealed class ControlService : IControlService
    {
        private readonly IControlClient _controlClient;
        private readonly ILogger _logger;

        public ControlService(
            IControlClient controlClient,
            ILogger logger)
        {
            _controlClient = controlClient;
            _logger = logger;
        }

        public (PointStatus status, int time) GetStatus()
        {
            try
            {
                var status =_controlClient.GetStatus();
                // A pause wins over a boost when both counters are positive. A missing Data object
                // or zero counters yield Normal with 0.
                if (status.Data?.PausedFor > 0)
                    return (PointStatus.Stopped, status.Data.PausedFor);
                if (status.Data?.BoostedFor > 0)
                    return (PointStatus.Boosted, status.Data.BoostedFor);
                return (PointStatus.Normal, 0);
            }
            catch (Exception e)
            {
                // Errors are logged and reported as Normal, so the caller cannot tell a failed
                // request from a point with no pause or boost.
                _logger.Error("Не удалось получить статус: {ErrorMessage}", e.Message);
                return (PointStatus.Normal, 0);
            }
        }

        public void SetStatus(PointStatus desiredStatus, int minutes, PointStatus currentStatus = PointStatus.Normal)
        {
            if (desiredStatus == PointStatus.Boosted)
            {
                SetBoost(minutes);
                _logger.Information("Для точки установлен boost на {minutes} мин.", minutes);
                return;
            }

            if (desiredStatus == PointStatus.Stopped)
            {
                SetPause(minutes);
                _logger.Information("Для точки установлен стоп на {minutes} мин.", minutes);
                return;
            }

            // Returning to Normal needs the current status to choose between unboost and resume.
            // Minutes is ignored here, and Normal with a current status of Normal makes no call at
            // all.
            if (desiredStatus == PointStatus.Normal && currentStatus == PointStatus.Boosted)
            {
                SetUnBoost();
                _logger.Information("Точка снята с буста");
                return;
            }

            if (desiredStatus == PointStatus.Normal && currentStatus == PointStatus.Stopped)
            {
                SetResume();
                _logger.Information("Точка снята со стопа");
            }
        }

        public bool IsConnectAvailable(string server)
        {
            var response = _controlClient.CheckConnection(server);

            // Only 200 counts as reachable and any other code returns false. Exceptions from
            // CheckConnection are not caught here.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                
                    return true;
                
            }
            return false;
            

        }

        private void SetBoost(int minutes)
        {
            _controlClient.Boost(minutes);
        }

        private void SetUnBoost()
        {
            _controlClient.UnBoost();
        }

        private void SetPause(int minutes)
        {
            _controlClient.Pause(minutes);
        }

        private void SetResume()
        {
            _controlClient.Resume();
        }
    }
}
