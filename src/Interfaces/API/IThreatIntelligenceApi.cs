using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IThreatIntelligenceApi
    {
        [Get("/api/ThreatIntelligence/{unixTimeStamp}")]
        Task<ApiResponse<ZalvoNiaResponse<ThreatIntelligenceApiModel>>> GetThreatIntelligence(string unixTimeStamp);

        [Get("/api/ThreatIntelligence/ThreatLevel")]
        Task<ApiResponse<ZalvoNiaResponse<ThreatLevelNewAPIModel>>> ThreatLevel();
    }
}
