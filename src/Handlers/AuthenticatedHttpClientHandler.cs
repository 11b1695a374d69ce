/*
 * Attaches the stored bearer token to outgoing requests and recovers from a 401 by exchanging the
 * stored refresh token for a new access token. On success it stores the new token and sends the
 * request once more. If the refresh call fails, returns no token, or the second attempt is also
 * unauthorized, it logs out and sends the user to the login page on the UI thread. Any exception
 * while sending becomes a 503 response, so callers always get a response object.
 */
using Autofac;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.ViewModels.Pages;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalvoNia.Handlers
{
    public class AuthenticatedHttpClientHandler : HttpClientHandler
    {
        IAccountService _authorizeService;
        INavigationService _navigationService;
        IStorageService _storageService;
        IDialogService _dialogService;

        /// <summary>
        /// The container must be built before this handler is created, because all four services
        /// are resolved here and kept for the handler's lifetime.
        /// </summary>
        public AuthenticatedHttpClientHandler()
        {
            _navigationService = DI.Container.Resolve<INavigationService>();
            _storageService = DI.Container.Resolve<IStorageService>();
            _dialogService = DI.Container.Resolve<IDialogService>();
            _authorizeService = DI.Container.Resolve<IAccountService>();

            this.InitAPISetup();
        }

        private void InitAPISetup()
        {
            // This sets the process-wide protocol to TLS 1.2, not just this handler's. The
            // callback accepts a server certificate only when the platform reports no policy
            // errors.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            this.ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
            {
                return errors == SslPolicyErrors.None;
            };
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // A header the caller already set is left alone. No header is added when the stored
            // token is empty, so such requests go out without one.
            if (request.Headers.Authorization == null && !string.IsNullOrEmpty(_storageService.AuthToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _storageService.AuthToken);
            }
            try
            {
                //---> sending Request with Token! Wait for Response...
                HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

                // Only a 401 starts a refresh; other status codes are returned as received. The
                // refresh uses a new plain HttpClient rather than this handler, so a 401 from the
                // refresh endpoint cannot start another refresh.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    //---> token invalid --> Use Refreshtoken to request a new token
                    //---> initialize new HttpClient without AuthenticationHttpClientHandler for refreshing the token
                    using (var client = new HttpClient())
                    {
                        HttpContent content = new StringContent(JsonConvert.SerializeObject(new RefreshTokenBM(_storageService.RefreshToken)), Encoding.UTF8, "application/json");
                        // Posts the stored refresh token as JSON to the configured base address
                        // plus /Account/Refresh, blocking until the reply arrives.
                        HttpResponseMessage message = client.PostAsync(string.Format($"{AppSettings.ZalvoNiaHttpClient.BaseAddress}/Account/Refresh", new object()), content).GetAwaiter().GetResult();

                        //---> Request Refresh succeeded --> new Token received:
                        if (message.IsSuccessStatusCode)
                        {
                            var tokenResponse = JsonConvert.DeserializeObject<ZalvoNiaResponse<TokenApiModel>>(message.Content.ReadAsStringAsync().Result);

                            // A success status is not enough on its own: the body must also report
                            // Succeed and carry a non-empty access token, or the user is logged
                            // out.
                            if (tokenResponse.Succeed && !string.IsNullOrEmpty(tokenResponse.Result.AccessToken))
                            {
                                // The new token is stored before the retry, so later requests pick
                                // it up through the header check at the start of SendAsync.
                                _storageService.AuthToken = tokenResponse.Result.AccessToken;
                                _storageService.RefreshToken = tokenResponse.Result.RefreshToken;
                                _storageService.ChangeAutoLogin();

                                //create new request
                                var newRequest = new HttpRequestMessage(request.Method, request.RequestUri) { Content = request.Content };
                                foreach (var header in request.Headers)
                                    newRequest.Headers.TryAddWithoutValidation(header.Key, header.Value);

                                //apply excisting Authentication header to new request
                                newRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _storageService.AuthToken);

                                //send new request
                                response = await base.SendAsync(newRequest, default(CancellationToken)).ConfigureAwait(false);

                                //check new request again for unauthorized response
                                if (response.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    // The logout runs on the main thread because it navigates and
                                    // shows a toast. It is only posted there, so SendAsync still
                                    // returns the unauthorized response to its caller.
                                    Device.BeginInvokeOnMainThread(async () => {
                                        _storageService.Logout();
                                        await _navigationService.ShowPageAsync(typeof(LoginPageViewModel), false);
                                        await _navigationService.CloseAllPagesAsync(false);
                                        _dialogService.Toast(StringResources.ErrorMessage_Unauthorized);
                                    });
                                }
                            }
                            else
                            {
                                //---> if the response code is still not succeed => invalid token request ==> navigate to login page
                                Device.BeginInvokeOnMainThread(async () => {
                                    _storageService.Logout();
                                    await _navigationService.ShowPageAsync(typeof(LoginPageViewModel), false);
                                    await _navigationService.CloseAllPagesAsync(false);
                                    _dialogService.Toast(StringResources.ErrorMessage_Unauthorized);
                                });
                            }

                        }
                        else
                        {
                            //---> Request Refresh failed --> token invalid => LOGOUT!
                            Device.BeginInvokeOnMainThread(async () => {
                                _storageService.Logout();
                                await _navigationService.ShowPageAsync(typeof(LoginPageViewModel), false);
                                await _navigationService.CloseAllPagesAsync(false);
                                _dialogService.Toast(StringResources.ErrorMessage_Unauthorized);
                            });
                        }
                    }

                }
                // This is either the first response or, after a successful refresh, the retried
                // one.
                return response;
            } catch (Exception) {

                // Network Errors thrown by Device.
                // Make sure to return service unavailable to avoid mapping errors.
                return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable);
            }
        }
    }
}
