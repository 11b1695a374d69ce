/*
 * Loads and saves the settings list through the ZalvoNia API. Unlike the other services, a new
 * Refit client is built inside each lambda, so every time the Polly helper runs the lambda, it
 * uses a fresh client. Results and caught exceptions are both returned inside a RefitResponse, so
 * neither method throws for a failed request.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalvoNia.Constants;
using ZalvoNia.Extensions;
using ZalvoNia.Interfaces.API;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using Refit;

namespace ZalvoNia.Services
{
    public class SettingsService : ISettingsService
    {
        public async Task<RefitResponse<ZalvoNiaResponse<List<SettingsApiModel>>>> GetSettings()
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<ISettingsApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).GetSettings());
                return new RefitResponse<ZalvoNiaResponse<List<SettingsApiModel>>>(response);
            }
            catch (System.Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<List<SettingsApiModel>>>(ex);
            }
        }

        /// <summary>
        /// The model list goes unchanged to ISettingsApi.SaveSettings, and the response body is
        /// typed as object, so callers can only inspect status and errors.
        /// </summary>
        public async Task<RefitResponse<ZalvoNiaResponse<object>>> SaveSettings([Body] List<SettingsApiModel> model)
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<ISettingsApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).SaveSettings(model));
                return new RefitResponse<ZalvoNiaResponse<object>>(response);
            }
            catch (System.Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<object>>(ex);
            }
        }
    }
}
