using System.Threading.Tasks;
using ZalvoNia.Models;
using Refit;

namespace ZalvoNia.Interfaces.Services
{
    public interface IISREService
    {
        [Get("/api/Analysis")]
        Task<RefitResponse<ZalvoNiaResponse<ISREVM>>> GetLevel();
    }
}
