/*
 * Fetches a user's region through a Refit client built once per instance on
 * AppSettings.RegionHttpClient. The call goes through the Polly helper, and any exception is
 * caught and returned inside a RefitResponse instead of thrown, so callers must inspect the
 * result.
 */
using System.Threading.Tasks;
using ZalvoNia.Constants;
using ZalvoNia.Extensions;
using ZalvoNia.Interfaces.API;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using Refit;

namespace ZalvoNia.Services
{
    public class RegionService : IRegionService
    {
        private readonly IRegionApi _regionServiceApi = RestService.For<IRegionApi>(AppSettings.RegionHttpClient, AppSettings.RefitSettings);

        public async Task<RefitResponse<ZalvoNiaResponse<RegionApiModel>>> GetUserRegion(string username)
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => _regionServiceApi.GetUserRegion(username));
                return new RefitResponse<ZalvoNiaResponse<RegionApiModel>>(response);
            }
            catch (System.Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<RegionApiModel>>(ex);
            }
        }
    }
}
