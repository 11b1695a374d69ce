/*
 * Fetches one correlation rule by string id, wrapped in RefitResponse and ZalvoNiaResponse.
 */
using Refit;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface ICorrelationRuleService
    {
        Task<RefitResponse<ZalvoNiaResponse<CorrelationRuleApiModel>>> CorrelationRule(string id);
    }
}
