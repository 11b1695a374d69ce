/*
 * Declares two parameterless calls returning a RiskIndexApiModel and a RiskScoreApiModel payload
 * respectively.
 */
using System.Threading.Tasks;
using Refit;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IRiskIndexService
    {
        Task<RefitResponse<ZalvoNiaResponse<RiskIndexApiModel>>> GetRiskIndex();

        Task<RefitResponse<ZalvoNiaResponse<RiskScoreApiModel>>> GetRiskScore();
    }
}
