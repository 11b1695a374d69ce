using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IFunnelApi
    {
        [Get("/api/Funnel")]
        Task<ApiResponse<ZalvoNiaResponse<FunnelAlertsIncidentsApiModel>>> Funnel();
    }
}
