/*
 * Sends a ContactUsBM as the Refit request body, returning a ContactUsApiModel payload.
 */
using Refit;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IContactService
    {
        Task<RefitResponse<ZalvoNiaResponse<ContactUsApiModel>>> Send([Body] ContactUsBM model);
    }
}
