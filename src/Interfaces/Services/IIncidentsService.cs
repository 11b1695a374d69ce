/*
 * Declares incident calls: listing by a status string, fetching one by id, and assigning through
 * an AssignIncidentBM sent as the Refit request body.
 */
using ZalvoNia.Enums;
using Refit;
using ZalvoNia.Models;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.Services
{
    public interface IIncidentsService
    {
        Task<RefitResponse<ZalvoNiaResponse<IncidentsStatusApiModel>>> Status(string status);

        Task<RefitResponse<ZalvoNiaResponse<IncidentApiModel>>> Incident(string id);


        Task<RefitResponse<ZalvoNiaResponse<IncidentAssignApiViewModel>>> Assign([Body]AssignIncidentBM model);

    }
}
