/*
 * Loads one correlation rule by id from ICorrelationRuleApi and returns either the response or the
 * caught exception inside a RefitResponse, so failures never propagate as exceptions.
 */
using ZalvoNia.Constants;
using ZalvoNia.Extensions;
using ZalvoNia.Interfaces.API;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;

using Refit;

using System;
using System.Threading.Tasks;

namespace ZalvoNia.Services
{
    public class CorrelationRuleService : ICorrelationRuleService
    {
        public async Task<RefitResponse<ZalvoNiaResponse<CorrelationRuleApiModel>>> CorrelationRule(string id)
        {
            try
            {
                // The id is forwarded unchecked; a fresh client is built whenever the lambda is
                // invoked.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<ICorrelationRuleApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).CorrelationRule(id));

                return new RefitResponse<ZalvoNiaResponse<CorrelationRuleApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<CorrelationRuleApiModel>>(ex);
            }
        }
    }
}
