using ZalvoNia.Models;
using System.Threading.Tasks;
using Refit;

namespace ZalvoNia.Interfaces.API
{
    public interface IAccountApi
    {
        [Post("/api/Token/Login")]
        Task<ApiResponse<ZalvoNiaResponse<TokenApiModel>>> Login(TokenBM model);

        [Get("/api/Token/Refresh")]
        Task<ApiResponse<ZalvoNiaResponse<TokenApiModel>>> Refresh(RefreshTokenBM model);

        [Get("/api/Token/Logout")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> Logout(string mobiledeviceId);

        [Post("/api/Account/Register")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> Register(AccountRegisterBM model);

        [Post("/api/Account/ChangePassword")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> ChangePassword(ChangePasswordBM model);

        [Post("/api/Account/resetrequest")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> AddResetRequest(string username);

        [Get("/api/Account/UserElements")]
        Task<ApiResponse<ZalvoNiaResponse<UserElementsApiModel>>> UserElements();

        [Get("/api/Account/Assignable")]
        Task<ApiResponse<ZalvoNiaResponse<AssignableUsersApiModel>>> Assignable();

        [Get("/api/Account/UserPasswordPolicy")]
        Task<ApiResponse<ZalvoNiaResponse<PasswordPolicyApiModel>>> UserPasswordPolicy();

        [Post("/api/Account/ResetPassword")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> ResetPassword(ResetPasswordBM model);
    }
}
