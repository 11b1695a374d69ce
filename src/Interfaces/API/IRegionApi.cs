using ZalvoNia.Models;
using System.Threading.Tasks;
using Refit;

namespace ZalvoNia.Interfaces.API
{
    public interface IRegionApi
    {
        [Get("/api/Region/{username}")]
        Task<ApiResponse<ZalvoNiaResponse<RegionApiModel>>> GetUserRegion(string username);
    }
}
