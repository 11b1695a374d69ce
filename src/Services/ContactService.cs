/*
 * Sends a contact-us form through IContactApi, returning the server's reply or the caught
 * exception wrapped in a RefitResponse.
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
    public class ContactService : IContactService
    {
        public async Task<RefitResponse<ZalvoNiaResponse<ContactUsApiModel>>> Send([Body] ContactUsBM model)
        {
            try
            {
                // The form model goes unchanged as the request body, and a new client is created
                // each time the lambda runs.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IContactApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Send(model));

                return new RefitResponse<ZalvoNiaResponse<ContactUsApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<ContactUsApiModel>>(ex);
            }
        }
    }
}
