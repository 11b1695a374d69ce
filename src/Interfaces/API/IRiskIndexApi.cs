/*
 * Refit client with two parameterless GETs: one returns the risk index, the other the risk score,
 * each with its own model.
 */
using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IRiskIndexApi
    {
        [Get("/riskIndex/GetRiskIndex")]
        Task<ApiResponse<ZalvoNiaResponse<RiskIndexApiModel>>> GetRiskIndex();

        [Get("/riskIndex/GetRiskScore")]
        Task<ApiResponse<ZalvoNiaResponse<RiskScoreApiModel>>> GetRiskScore();
    }
}
