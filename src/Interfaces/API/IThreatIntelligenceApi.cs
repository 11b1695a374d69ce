/*
 * Refit client that fetches threat intelligence for a Unix timestamp passed as a string path
 * segment, and the threat level from a fixed route.
 */
using Refit;
using ZalvoNia.Models;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IThreatIntelligenceApi
    {
        [Get("/threatintelligence/{unixTimeStamp}")]
        Task<ApiResponse<ZalvoNiaResponse<ThreatIntelligenceApiModel>>> GetThreatIntelligence(string unixTimeStamp);
        
        [Get("/threatintelligence/threatlevel")]
        Task<ApiResponse<ZalvoNiaResponse<ThreatLevelNewAPIModel>>> ThreatLevel();
    }
}
