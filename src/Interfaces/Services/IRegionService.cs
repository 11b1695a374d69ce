using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.Services
{
    public interface IRegionService
    {
        [Get("/api/User/{username}/Region")]
        Task<RefitResponse<ZalvoNiaResponse<RegionApiModel>>> GetUserRegion(string username);
    }
}
