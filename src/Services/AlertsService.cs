/*
 * Fetches alerts for one severity value from IAlertsApi and wraps the response, or any exception
 * thrown during the call, in a RefitResponse so callers never see a thrown error.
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
    public class AlertsService : IAlertsService
    {
        public async Task<RefitResponse<ZalvoNiaResponse<AlertsSeverityApiModel>>> Severity(string severity)
        {
            try
            {
                // A new client is built on every invocation of the lambda; the severity string is
                // passed through unvalidated.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAlertsApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Severity(severity));

                return new RefitResponse<ZalvoNiaResponse<AlertsSeverityApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<AlertsSeverityApiModel>>(ex);
            }
        }
    }
}
