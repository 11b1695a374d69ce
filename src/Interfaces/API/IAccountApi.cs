/*
 * Refit contract for account calls: login, token refresh, logout, registration, password change
 * and reset, and reads of user data and policy. Every reply is a ZalvoNiaResponse payload wrapped
 * in Refit's ApiResponse, so callers check the status and content themselves rather than catching
 * an ApiException.
 */
using Refit;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.API
{
    public interface IAccountApi
    {
        [Post("/Account/Login")]
        Task<ApiResponse<ZalvoNiaResponse<TokenApiModel>>> Login(TokenBM model);

        [Post("/Account/Refresh")]
        Task<ApiResponse<ZalvoNiaResponse<TokenApiModel>>> Refresh(RefreshTokenBM model);

        /// <summary>
        /// The device id is a GET query parameter, and Refit URL-escapes the string when it fills
        /// the template.
        /// </summary>
        [Get("/account/Logout?mobiledeviceId={mobiledeviceId}")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> Logout(string mobiledeviceId);

        [Post("/account/Register")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> Register([Body] AccountRegisterBM model);

        [Post("/account/ChangePassword")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> ChangePassword([Body] ChangePasswordBM model);

        /// <summary>
        /// The content type says form-encoded, but the username travels only in the query string
        /// and the method declares no body.
        /// </summary>
        [Headers("Content-Type: application/x-www-form-urlencoded")]
        [Post("/account/AddResetRequest?username={username}")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> AddResetRequest(string username);

        [Get("/account/GetUserElements")]
        Task<ApiResponse<ZalvoNiaResponse<UserElementsApiModel>>> UserElements();

        [Get("/account/getAssignable")]
        Task<ApiResponse<ZalvoNiaResponse<AssignableUsersApiModel>>> Assignable();

        [Get("/account/getUserPasswordPolicy")]
        Task<ApiResponse<ZalvoNiaResponse<PasswordPolicyApiModel>>> UserPasswordPolicy();

        [Post("/account/ResetPassword")]
        Task<ApiResponse<ZalvoNiaResponse<object>>> ResetPassword([Body] ResetPasswordBM model);
    }
}
