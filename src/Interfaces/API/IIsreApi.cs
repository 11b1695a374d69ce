using ZalvoNia.Models;
using System.Threading.Tasks;
using Refit;

namespace ZalvoNia.Interfaces.API
{
    public interface IIsreApi
    {
        [Get("/api/ISRE/Level")]
        Task<ApiResponse<ZalvoNiaResponse<ISREVM>>> GetLevel();
    }
}
