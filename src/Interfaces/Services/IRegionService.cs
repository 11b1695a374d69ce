/*
 * Refit client fetching a user's region, with the username placed into the route's query string.
 */
using Refit;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IRegionService
    {
        [Get("/Region/GetUserRegion?username={username}")]
        Task<RefitResponse<ZalvoNiaResponse<RegionApiModel>>> GetUserRegion(string username);
    }
}
