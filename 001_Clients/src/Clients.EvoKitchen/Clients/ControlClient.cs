/*
 * Drives a restaurant plugin remotely: pause, resume, boost and unboost are POSTs and status is a
 * GET, each sent through the RestClient and Logger inherited from BaseClient. Every call builds a
 * fresh request, and any exception is logged and turned into a null response, so callers must
 * check for null as well as HTTP failure.
 */
using System;
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Clients.EvoKitchen.Models.Response;
using Clients.General.Extensions;
using LazyCache;
using RestSharp;
using Serilog;

namespace Clients.EvoKitchen.Clients;

public class ControlClient : BaseClient, IControlClient
{
    /// <summary>
    /// These paths are relative and are resolved against the base URL on the shared client options.
    /// </summary>
    private const string UriPathApiPause = "api/v1/plugins/restaurant/pause";
    private const string UriPathApiResume = "api/v1/plugins/restaurant/resume";
    private const string UriPathApiBoost = "api/v1/plugins/restaurant/boost";
    private const string UriPathApiUnBoost = "api/v1/plugins/restaurant/unboost";
    private const string UriPathApiStatus = "api/v1/plugins/restaurant/status";
    
    public ControlClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = default) : base(evoKitchenConfig, logger, appCache) { }

    /// <summary>
    /// Sends the duration as a JSON body with one Minutes property; the value is not checked, so
    /// zero or negative minutes reach the server as given.
    /// </summary>
    public RestResponse Pause(int minutes)
    {
	    try
	    {
		    var request = new RestRequest
		    {
			    Resource = UriPathApiPause,
			    Method = Method.Post
		    }.AddJsonBody(new { Minutes = minutes });
		    
		    return RestClient.Execute(request, Logger);
	    }
	    catch (Exception ex)
	    {
		    Logger.Error(ex, ex.Message);
	    }

	    return default;
    }
    
    public RestResponse Resume()
    {
	    try
	    {
		    var request = new RestRequest
		    {
			    Resource = UriPathApiResume,
			    Method = Method.Post
		    };
		    
		    return RestClient.Execute(request, Logger);
	    }
	    catch (Exception ex)
	    {
		    Logger.Error(ex, ex.Message);
	    }

	    return default;
    }
    
    /// <summary>
    /// Same body shape as Pause, sent to the boost path.
    /// </summary>
    public RestResponse Boost(int minutes)
    {
	    try
	    {
		    var request = new RestRequest
		    {
			    Resource = UriPathApiBoost,
			    Method = Method.Post
		    }.AddJsonBody(new { Minutes = minutes });
		    
		    return RestClient.Execute(request, Logger);
	    }
	    catch (Exception ex)
	    {
		    Logger.Error(ex, ex.Message);
	    }

	    return default;
    }

    public RestResponse UnBoost()
    {
	    try
	    {
		    var request = new RestRequest
		    {
			    Resource = UriPathApiUnBoost,
			    Method = Method.Post
		    };
		    
		    return RestClient.Execute(request, Logger);
	    }
	    catch (Exception ex)
	    {
		    Logger.Error(ex, ex.Message);
	    }

	    return default;
    }
    
    public RestResponse<StatusData> GetStatus()
    {
        try
	    {
		    var request = new RestRequest
		    {
			    Resource = UriPathApiStatus,
			    Method = Method.Get
		    };

		    return RestClient.Execute<StatusData>(request, Logger);
	    }
	    catch (Exception ex)
	    {
		    Logger.Error(ex, ex.Message);
	    }

	    return default;
    }
    
    /// <summary>
    /// Probes the given server with the status request; new Uri throws on a null or malformed
    /// string, which ends as a logged error and a null result.
    /// </summary>
    public RestResponse<StatusData> CheckConnection(string server)
    {
	    try
	    {
		    var request = new RestRequest
		    {
			    Resource = UriPathApiStatus,
			    Method = Method.Get
		    };

		    // This changes the inherited client's base URL and nothing here resets it, so later
		    // calls on this instance also go to this server.
		    RestClient.Options.BaseUrl = new Uri(server);
		    
		    return RestClient.Execute<StatusData>(request, Logger);
	    }
	    catch (Exception ex)
	    {
		    Logger.Error(ex, ex.Message);
	    }

	    return default;
    }
}
