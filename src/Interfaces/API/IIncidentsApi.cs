/*
 * Refit client for incidents: it lists incidents by a status path segment, fetches one incident by
 * id, and posts an assignment body. Each reply is wrapped in ApiResponse.
 */
using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IIncidentsApi
    {
        [Get("/incidents/status/{status}")]
        Task<ApiResponse<ZalvoNiaResponse<IncidentsStatusApiModel>>> Status(string status);

        [Get("/incidents/{id}")]
        Task<ApiResponse<ZalvoNiaResponse<IncidentApiModel>>> Incident(string id);

        [Post("/incidents/assign")]
        Task<ApiResponse<ZalvoNiaResponse<IncidentAssignApiViewModel>>> Assign([Body] AssignIncidentBM model);
    }
}
