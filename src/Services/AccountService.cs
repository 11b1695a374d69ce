/*
 * Calls the remote account endpoints on behalf of the app and hands every outcome back as a
 * RefitResponse instead of letting exceptions escape. Each method asks Refit's RestService.For for
 * an IAccountApi client bound to the shared AppSettings.ZalvoNiaHttpClient and
 * AppSettings.RefitSettings, runs the call through Extensions.TaskExtensions.Polly, and wraps
 * either the response or the caught exception. No state is kept between calls, so the methods can
 * be called in any order; the token returned by Login or Refresh is not stored here.
 * ChangePassword alone also turns a server-reported error list into a failure result.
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
    public class AccountService : IAccountService
    {
        /// <summary>
        /// The class holds no fields, so construction does nothing and every instance behaves the
        /// same.
        /// </summary>
        public AccountService()
        {
        }

        public async Task<RefitResponse<ZalvoNiaResponse<TokenApiModel>>> Login([Body] TokenBM model)
        {
            try
            {
                // The call is handed over as a lambda rather than a started task, so it only
                // begins when the wrapper invokes it, and each invocation builds a fresh client
                // from the shared HttpClient and settings.
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Login(model));

                // A completed call is wrapped as-is, so any error the server reports inside the
                // content is left for the caller to inspect.
                return new RefitResponse<ZalvoNiaResponse<TokenApiModel>>(response);
            }
            catch (Exception ex)
            {
                // Anything thrown while building the client or awaiting the call ends up here, so
                // callers always receive a result object rather than an exception.
                return new RefitResponse<ZalvoNiaResponse<TokenApiModel>>(ex);
            }
        }
        public async Task<RefitResponse<ZalvoNiaResponse<TokenApiModel>>> Refresh([Body] RefreshTokenBM model)
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Refresh(model));

                return new RefitResponse<ZalvoNiaResponse<TokenApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<TokenApiModel>>(ex);
            }
        }
        /// <summary>
        /// The device id is passed through unchecked; a null or empty value goes to the API as
        /// given.
        /// </summary>
        public async Task<RefitResponse<ZalvoNiaResponse<object>>> Logout(string mobiledeviceId)
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Logout(mobiledeviceId));

                return new RefitResponse<ZalvoNiaResponse<object>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<object>>(ex);
            }
        }
        public async Task<RefitResponse<ZalvoNiaResponse<object>>> Register([Body] AccountRegisterBM model)
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Register(model));

                return new RefitResponse<ZalvoNiaResponse<object>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<object>>(ex);
            }
        }
        public async Task<RefitResponse<ZalvoNiaResponse<object>>> ChangePassword([Body] ChangePasswordBM model)
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).ChangePassword(model));

                // Success here means the server's error list is empty. If Content or Errors is
                // null, the resulting NullReferenceException is caught below and returned as a
                // failure.
                if (response.Content.Errors.Count == 0)
                {
                    return new RefitResponse<ZalvoNiaResponse<object>>(response);
                }
                else
                {
                    // Only the first error becomes the exception message: for Errors ["A", "B"]
                    // the caller sees "A" and "B" is dropped.
                    return new RefitResponse<ZalvoNiaResponse<object>>(new Exception(response.Content.Errors[0]));
                }
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<object>>(ex);
            }
        }

        public async Task<RefitResponse<ZalvoNiaResponse<object>>> AddResetRequest(string username)
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).AddResetRequest(username));

                return new RefitResponse<ZalvoNiaResponse<object>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<object>>(ex);
            }
        }
        /// <summary>
        /// Takes no arguments, so the request carries nothing beyond what the shared HttpClient
        /// already sends.
        /// </summary>
        public async Task<RefitResponse<ZalvoNiaResponse<UserElementsApiModel>>> UserElements()
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).UserElements());

                return new RefitResponse<ZalvoNiaResponse<UserElementsApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<UserElementsApiModel>>(ex);
            }
        }
        public async Task<RefitResponse<ZalvoNiaResponse<AssignableUsersApiModel>>> Assignable()
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).Assignable());

                return new RefitResponse<ZalvoNiaResponse<AssignableUsersApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<AssignableUsersApiModel>>(ex);
            }
        }
        public async Task<RefitResponse<ZalvoNiaResponse<PasswordPolicyApiModel>>> UserPasswordPolicy()
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).UserPasswordPolicy());

                return new RefitResponse<ZalvoNiaResponse<PasswordPolicyApiModel>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<PasswordPolicyApiModel>>(ex);
            }
        }
        public async Task<RefitResponse<ZalvoNiaResponse<object>>> ResetPassword([Body] ResetPasswordBM model)
        {
            try
            {
                var response = await Extensions.TaskExtensions.Polly(() => RestService.For<IAccountApi>(AppSettings.ZalvoNiaHttpClient, AppSettings.RefitSettings).ResetPassword(model));

                return new RefitResponse<ZalvoNiaResponse<object>>(response);
            }
            catch (Exception ex)
            {
                return new RefitResponse<ZalvoNiaResponse<object>>(ex);
            }
        }
    }
}
