/*
 * Refit client that fetches one correlation rule whose string id is placed in the path.
 */
using System.Threading.Tasks;
using Refit;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.API
{
    public interface ICorrelationRuleApi
    {
        [Get("/correlationrule/{id}")]
        Task<ApiResponse<ZalvoNiaResponse<CorrelationRuleApiModel>>> CorrelationRule(string id);
    }
}
