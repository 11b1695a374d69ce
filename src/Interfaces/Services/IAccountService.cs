/*
 * Declares the account calls for login, token refresh, logout, registration, password change and
 * reset, and user lookups, each returning a task of RefitResponse around a ZalvoNiaResponse;
 * [Body] parameters go out as the Refit request body.
 */
using Refit;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IAccountService
    {
        /// <summary>
        /// Login and Refresh share the TokenApiModel payload type.
        /// </summary>
        Task<RefitResponse<ZalvoNiaResponse<TokenApiModel>>> Login([Body]TokenBM model);

        Task<RefitResponse<ZalvoNiaResponse<TokenApiModel>>> Refresh([Body]RefreshTokenBM model);

        Task<RefitResponse<ZalvoNiaResponse<object>>> Logout(string mobiledeviceId);

        Task<RefitResponse<ZalvoNiaResponse<object>>> Register([Body]AccountRegisterBM model);

        Task<RefitResponse<ZalvoNiaResponse<object>>> ChangePassword([Body]ChangePasswordBM model);

        Task<RefitResponse<ZalvoNiaResponse<object>>> AddResetRequest(string username);

        Task<RefitResponse<ZalvoNiaResponse<UserElementsApiModel>>> UserElements();

        Task<RefitResponse<ZalvoNiaResponse<AssignableUsersApiModel>>> Assignable();

        Task<RefitResponse<ZalvoNiaResponse<PasswordPolicyApiModel>>> UserPasswordPolicy();

        Task<RefitResponse<ZalvoNiaResponse<object>>> ResetPassword([Body]ResetPasswordBM model);
    }
}
