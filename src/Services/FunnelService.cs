/*
 * Retrieves the funnel figures for alerts and incidents from IFunnelApi. The response, or any
 * exception thrown during the call, is returned inside a RefitResponse.
 */
using ZalvoNia.Constants;
using ZalvoNia.Extensions;
using ZalvoNia.Interfaces.API;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;

using Refit;

using System;
using System.Threading.Tasks;

namespace ZalvoNia.Services
{
    public class FunnelService : IFunnelService
    {
        public async Task<RefitResponse<ZalvoNiaResponse<FunnelAlertsIncidentsApiModel>>> Funnel()
        {
            try
            {
                // The endpoint takes no arguments, and a new client is built each time the wrapper
                // invokes the lambda.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IFunnelApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Funnel());

                return new RefitResponse<ZalvoNiaResponse<FunnelAlertsIncidentsApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<FunnelAlertsIncidentsApiModel>>(ex);
            }
        }
    }
}
