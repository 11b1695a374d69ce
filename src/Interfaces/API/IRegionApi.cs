/*
 * Refit client that looks up a user's region, passing the username as an escaped query value.
 */
using Refit;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.API
{
    public interface IRegionApi
    {
        [Get("/Region/GetUserRegion?username={username}")]
        Task<ApiResponse<ZalvoNiaResponse<RegionApiModel>>> GetUserRegion(string username);
    }
}
