/*
 * Covers three incident operations on IIncidentsApi: listing by status, fetching one incident by
 * id, and assigning an incident. Each builds a Refit client from the shared HttpClient and
 * settings, runs the call through Extensions.TaskExtensions.Polly, and wraps the response or the
 * caught exception in a RefitResponse. The methods share no state and can be called in any order.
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
    public class IncidentsService : IIncidentsService
    {
        public async Task<RefitResponse<ZalvoNiaResponse<IncidentsStatusApiModel>>> Status(string status)
        {
            try
            {
                // The status string goes to the API unchecked, so its accepted values are decided
                // server-side.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IIncidentsApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Status(status));

                return new RefitResponse<ZalvoNiaResponse<IncidentsStatusApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<IncidentsStatusApiModel>>(ex);
            }
        }
        public async Task<RefitResponse<ZalvoNiaResponse<IncidentApiModel>>> Incident(string id)
        {
            try
            {
                // A missing incident comes back however the server reports it; it is only
                // converted into a failure result if the call throws.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IIncidentsApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Incident(id));

                return new RefitResponse<ZalvoNiaResponse<IncidentApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<IncidentApiModel>>(ex);
            }
        }
        public async Task<RefitResponse<ZalvoNiaResponse<IncidentAssignApiViewModel>>> Assign([Body] AssignIncidentBM model)
        {
            try
            {
                // Errors listed in the assign response are not inspected here, unlike
                // ChangePassword, so callers must check the content themselves.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IIncidentsApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Assign(model));

                return new RefitResponse<ZalvoNiaResponse<IncidentAssignApiViewModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<IncidentAssignApiViewModel>>(ex);
            }
        }
    }
}
