using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IRiskIndexApi
    {
        [Get("/api/RiskIndex/RiskIndex")]
        Task<ApiResponse<ZalvoNiaResponse<RiskIndexApiModel>>> GetRiskIndex();

        [Get("/api/RiskIndex/RiskScore")]
        Task<ApiResponse<ZalvoNiaResponse<RiskScoreApiModel>>> GetRiskScore();
    }
}
