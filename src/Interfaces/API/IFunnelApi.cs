/*
 * Refit client with one parameterless GET that returns combined alerts and incidents funnel data.
 */
using System.Threading.Tasks;
using Refit;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.API
{
    public interface IFunnelApi
    {
        [Get("/funnel/get")]
        Task<ApiResponse<ZalvoNiaResponse<FunnelAlertsIncidentsApiModel>>> Funnel();
    }
}
