/*
 * Declares one parameterless call returning a FunnelAlertsIncidentsApiModel payload.
 */
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IFunnelService
    {
        Task<RefitResponse<ZalvoNiaResponse<FunnelAlertsIncidentsApiModel>>> Funnel();
    }
}
