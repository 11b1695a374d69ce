/*
 * Declares two parameterless calls returning a ThreatIntelligenceApiModel and a
 * ThreatLevelNewAPIModel, each in the shared response wrappers.
 */
using Refit;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IThreatIntelligenceService
    {
        Task<RefitResponse<ZalvoNiaResponse<ThreatIntelligenceApiModel>>> GetThreatIntelligence();

        Task<RefitResponse<ZalvoNiaResponse<ThreatLevelNewAPIModel>>> ThreatLevel();
    }
}
