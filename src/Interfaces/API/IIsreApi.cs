/*
 * Refit client with one parameterless GET returning the ISRE level as ISREVM.
 */
using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IIsreApi
    {
        [Get("/isre/GetLevel")]
        Task<ApiResponse<ZalvoNiaResponse<ISREVM>>> GetLevel();
    }
}
