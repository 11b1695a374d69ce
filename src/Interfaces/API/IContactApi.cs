using ZalvoNia.Models;
using Refit;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.API
{
    public interface IContactApi
    {
        [Post("/api/ContactUs/Send")]
        Task<ApiResponse<ZalvoNiaResponse<ContactUsApiModel>>> Send(ContactUsBM model);
    }
}
