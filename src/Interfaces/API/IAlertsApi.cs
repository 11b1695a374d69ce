using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IAlertsApi
    {
        [Get("/api/Alerts/{severity}")]
        Task<ApiResponse<ZalvoNiaResponse<AlertsSeverityApiModel>>> Severity(string severity);

    }
}
