using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface ICorrelationRuleApi
    {
        [Get("/api/CorrelationRules/{id}")]
        Task<ApiResponse<ZalvoNiaResponse<CorrelationRuleApiModel>>> CorrelationRule(string id);
    }
}
