using ZalvoNia.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;

namespace ZalvoNia.Interfaces.API
{
    public interface ISettingsApi
    {
        [Get("/api/Settings/Settings")]
        Task<ApiResponse<ZalvoNiaResponse<List<SettingsApiModel>>>> GetSettings();

        [Post("/api/Settings/SaveSettings")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> SaveSettings(List<SettingsApiModel> model);
    }
}
