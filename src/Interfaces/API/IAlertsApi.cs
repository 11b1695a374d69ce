/*
 * Refit client that fetches alerts for one severity value placed in the URL path.
 */
using System.Threading.Tasks;
using Refit;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.API
{
    public interface IAlertsApi
    {
        [Get("/alerts/severity/{severity}")]
        Task<ApiResponse<ZalvoNiaResponse<AlertsSeverityApiModel>>> Severity(string severity);
    }
}
