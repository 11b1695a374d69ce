/*
 * Reads the current level from IIsreApi and wraps the response, or the caught exception, in a
 * RefitResponse so callers get a result object either way.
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
    public class ISREService : IISREService
    {
        /// <summary>
        /// The client is created once per service instance and reused by every GetLevel call,
        /// unlike the other services, which build one per call.
        /// </summary>
        private readonly IIsreApi _isreServiceApi = RestService.For<IIsreApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings);

        public async Task<RefitResponse<ZalvoNiaResponse<ISREVM>>> GetLevel()
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => _isreServiceApi.GetLevel());

                return new RefitResponse<ZalvoNiaResponse<ISREVM>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<ISREVM>>(ex);
            }
        }
    }
}
