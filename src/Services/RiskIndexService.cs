/*
 * Reads the risk index and the risk score from the ZalvoNia API through a single Refit client
 * created with the instance. Each call runs through the Polly helper and is wrapped in a
 * RefitResponse. A failure, including one that escapes the helper, comes back as a RefitResponse
 * holding the exception rather than being thrown.
 */
using System.Threading.Tasks;
using ZalvoNia.Constants;
using ZalvoNia.Extensions;
using ZalvoNia.Interfaces.API;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using Refit;

namespace ZalvoNia.Services
{
    public class RiskIndexService : IRiskIndexService
    {
        /// <summary>
        /// Shared by both methods and created when the service is constructed, so
        /// AppSettings.ZalvoNiaHttpClient must be ready before then.
        /// </summary>
        private readonly IRiskIndexApi _riskIndexApi = RestService.For<IRiskIndexApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings);

        public async Task<RefitResponse<ZalvoNiaResponse<RiskIndexApiModel>>> GetRiskIndex()
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => _riskIndexApi.GetRiskIndex());
                return new RefitResponse<ZalvoNiaResponse<RiskIndexApiModel>>(response);
            }
            catch (System.Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<RiskIndexApiModel>>(ex);
            }
        }


        /// <summary>
        /// Same error handling as GetRiskIndex; the two requests are independent of each other.
        /// </summary>
        public async Task<RefitResponse<ZalvoNiaResponse<RiskScoreApiModel>>> GetRiskScore()
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => _riskIndexApi.GetRiskScore());
                return new RefitResponse<ZalvoNiaResponse<RiskScoreApiModel>>(response);
            }
            catch (System.Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<RiskScoreApiModel>>(ex);
            }
        }
    }
}
