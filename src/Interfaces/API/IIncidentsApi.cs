using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IIncidentsApi
    {
        [Get("/api/Incidents/Status")]
        Task<ApiResponse<ZalvoNiaResponse<IncidentsStatusApiModel>>> Status(string status);

        [Get("/api/Incidents/{id}")]
        Task<ApiResponse<ZalvoNiaResponse<IncidentApiModel>>> Incident(string id);

        [Post("/api/Incidents/Assign")]
        Task<ApiResponse<ZalvoNiaResponse<IncidentAssignApiViewModel>>> Assign(AssignIncidentBM model);
    }
}
