/*
 * Refit client that posts a contact-us form body and receives a wrapped ContactUsApiModel.
 */
using Refit;
using ZalvoNia.Models;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IContactApi
    {
        [Post("/contact/ContactUs")]
        Task<ApiResponse<ZalvoNiaResponse<ContactUsApiModel>>> Send([Body] ContactUsBM model);
    }
}
