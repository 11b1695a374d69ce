/*
 * Reads threat intelligence and the threat level from the ZalvoNia API, building a new Refit
 * client inside each lambda passed to the Polly helper. Responses and caught exceptions are both
 * wrapped in a RefitResponse, so callers check the result instead of catching.
 */
using System;
using System.Threading.Tasks;
using ZalvoNia.Constants;
using ZalvoNia.Extensions;
using ZalvoNia.Interfaces.API;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using Refit;

namespace ZalvoNia.Services
{
    public class ThreatIntelligenceService : IThreatIntelligenceService
    {
        public async Task<RefitResponse<ZalvoNiaResponse<ThreatIntelligenceApiModel>>> GetThreatIntelligence()
        {
            try
            {
                // The argument is the current time as whole seconds since the Unix epoch,
                // formatted as a decimal string. It is computed inside the lambda, so it is taken
                // again each time the helper invokes the lambda.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IThreatIntelligenceApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).GetThreatIntelligence(DateTimeOffset.Now.ToUnixTimeSeconds().ToString()));

                return new RefitResponse<ZalvoNiaResponse<ThreatIntelligenceApiModel>>(response);
            }
            catch (System.Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<ThreatIntelligenceApiModel>>(ex);
            }
        }

        /// <summary>
        /// Takes no arguments, unlike GetThreatIntelligence; the error handling is the same.
        /// </summary>
        public async Task<RefitResponse<ZalvoNiaResponse<ThreatLevelNewAPIModel>>> ThreatLevel()
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IThreatIntelligenceApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).ThreatLevel());
                return new RefitResponse<ZalvoNiaResponse<ThreatLevelNewAPIModel>>(response);
            }
            catch (System.Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<ThreatLevelNewAPIModel>>(ex);
            }
        }
    }
}
