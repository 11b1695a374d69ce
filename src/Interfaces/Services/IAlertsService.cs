/*
 * Declares one call that fetches alerts for a severity given as a plain string.
 */
using Refit;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IAlertsService
    {
        Task<RefitResponse<ZalvoNiaResponse<AlertsSeverityApiModel>>> Severity(string severity);
    }
}
