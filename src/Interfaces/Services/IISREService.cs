/*
 * Declares a Refit GET client for the level data, wrapped in the shared response type.
 */
using System.Threading.Tasks;
using Refit;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IISREService
    {
        [Get("/isre/GetLevel")]
        Task<RefitResponse<ZalvoNiaResponse<ISREVM>>> GetLevel();
    }
}
