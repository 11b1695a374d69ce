/*
 * GetSettings returns a List of SettingsApiModel, and SaveSettings sends that same list type as
 * the Refit request body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface ISettingsService
    {
        Task<RefitResponse<ZalvoNiaResponse<List<SettingsApiModel>>>> GetSettings();

        Task<RefitResponse<ZalvoNiaResponse<object>>> SaveSettings([Body] List<SettingsApiModel> model);
    }
}
