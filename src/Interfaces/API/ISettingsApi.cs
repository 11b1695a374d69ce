/*
 * Refit client that reads the full settings list and posts a whole list back. The save reply
 * carries only untyped object data.
 */
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.API
{
    public interface ISettingsApi
    {
        [Get("/settings/GetSettings")]
        Task<ApiResponse<ZalvoNiaResponse<List<SettingsApiModel>>>> GetSettings();

        [Post("/settings/SaveSettings")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> SaveSettings([Body] List<SettingsApiModel> model);
    }
}
