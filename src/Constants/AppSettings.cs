/*
 * Central app configuration where the current Environment picks API hosts, path prefix and keys,
 * and two lazily created HttpClient instances are built from the resulting URLs. The main API host
 * is copied into _apihost when the class is first used. Changing Environment later reaches
 * ApiHost, ServiceUrl and the main client only after SetDefaultHost is called. ZalvoNiaHttpClient
 * is rebuilt whenever its base URL stops matching, while RegionHttpClient is built once and kept.
 */
using ZalvoNia.Enums;
using ZalvoNia.Handlers;
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Net.Http.Headers;
using Refit;

namespace ZalvoNia.Constants
{
    public static class AppSettings
    {
        public static AppEnvironment Environment { get; set; } = AppEnvironment.Development;

        public static readonly string _apiVersion = "3.0";
        public const int PinValidityDuration = 30;

        public static bool IsCertificatePinned = true;

        /// <summary>
        /// Custom .NET numeric format with group separators and at most two decimals: 1234567.891
        /// gives 1,234,567.89 and 0 gives 0, with separators taken from the formatting culture.
        /// </summary>
        public const string NumericStringFormat = "###,###,###,###,##0.##";

        public const int ApiRetryCount = 1;

        public const int ApiDelaySeconds = 10;

        public static string FirebaseTokenName = "FirebaseToken";

        /// <summary>
        /// One shared Refit configuration that serializes request and response bodies with
        /// Newtonsoft.Json.
        /// </summary>
        public static readonly RefitSettings RefitSettings = new RefitSettings(new NewtonsoftJsonContentSerializer());

        private static string _hostSetting => System.Environment.GetEnvironmentVariable("ZALVONIA_API_HOST");

        /// <summary>
        /// Initialised from _urlApiHost during static initialisation, using whatever Environment
        /// holds at that moment.
        /// </summary>
        private static string _apihost = _urlApiHost;

        public static void SetDefaultHost()
        {
            // Drops any host passed to ApiHost and re-evaluates the environment variable and
            // Environment.
            _apihost = _urlApiHost;
        }

        /// <summary>
        /// A non-empty argument replaces the stored host for all later calls; an empty or null
        /// argument just returns the stored host.
        /// </summary>
        public static string ApiHost(string apiHost = "")
        {
            if (!string.IsNullOrEmpty(apiHost))
                _apihost = apiHost;

            return _apihost;
        }

        private static string _urlApiHost
        {
            get
            {
                // The ZALVONIA_API_HOST environment variable is read again on every access, and
                // when non-empty it overrides the per-environment address for both the main and
                // the region host.
                if (!string.IsNullOrEmpty(_hostSetting))
                    return _hostSetting;

                switch (Environment)
                {
                    case AppEnvironment.Development:
                        return "https://mapp.service.example";

                    case AppEnvironment.Production:
                        return "https://mapp.service.example";

                    default:
                        return string.Empty;
                }
            }
        }

        private static string _apiRegionHost
        {
            get
            {
                if (!string.IsNullOrEmpty(_hostSetting))
                    return _hostSetting;

                switch (Environment)
                {
                    case AppEnvironment.Development:
                        return "https://auth.service.example";

                    case AppEnvironment.Production:
                        return "https://auth.service.example";

                    default:
                        return string.Empty;
                }
            }
        }

        private static string _apiBaseUrl
        {
            get
            {
                return ApiHost() + _appName + "api/v" + _apiVersion;
            }
        }

        private static string _apiRegionBaseUrl
        {
            get
            {
                // Uses the region host directly, so a host set through ApiHost does not change
                // this URL, and the version stays 1.0.
                return _apiRegionHost + _appName + "api/v1.0";
            }
        }
        private static readonly TimeSpan _apiTimeout = new TimeSpan(0, 0, 30);

        private static HttpClient _client;
        public static HttpClient ZalvoNiaHttpClient
        {
            get
            {
                if (_client != null)
                {
                    // The existing client is kept when the current URL is not absolute, so no Uri
                    // is built from it, or when its base address string still equals the current
                    // URL. Any other change to host or environment produces a new client with the
                    // authenticating handler.
                    if (!Uri.IsWellFormedUriString(_apiBaseUrl, UriKind.Absolute) || _client.BaseAddress.ToString().CompareTo(_apiBaseUrl) == 0)
                    {
                        return _client;
                    }
                }
                // On the first access nothing checks the URL, so new Uri throws if it is not
                // absolute, for example when the host is empty.
                _client = new HttpClient(new AuthenticatedHttpClientHandler())
                {
                    Timeout = _apiTimeout,
                    BaseAddress = new Uri(_apiBaseUrl)
                };
                return _client;
            }
        }
        private static HttpClient _regionClient;
        public static HttpClient RegionHttpClient
        {
            // Created on first access with the shared 30-second timeout and no custom handler,
            // then reused even if the environment or host changes.
            get { return _regionClient ?? (_regionClient = new HttpClient { Timeout = _apiTimeout, BaseAddress = new Uri(_apiRegionBaseUrl) }); ; }
        }

        private static string _appName
        {
            get
            {
                switch (Environment)
                {
                    case AppEnvironment.Development:
                        return "/";

                    case AppEnvironment.Production:
                        return "/";

                    default:
                        return string.Empty;
                }
            }
        }

        private static string _apiPublicKey
        {
            get
            {
                return @"3082010A0282010100CB4288A65527FE3CEA0E8BDD742C0194BC02927AE90482C90E6CE964EB0379D5B92" +
                    @"8E893BC3E42EF22AE9FDCBC6221D24487D0442EC457FAF7A03DEF328F61B79CF0C5B52BDF4A39408452997B0D7453F3E" +
                    @"328D2264955ABD33B492833389C0EDA2D32C9C9F2CB3100BA25A3DE118354E1B029F1889F788C10DA2BC98E36FE38508" +
                    @"6F73C1A5B6BDBB4FF4A702A54D530C3E2AE23B035E90190BD198A5F28A5578DFB32599B82489402141A89A87F55C1CF3" +
                    @"649C769842763CE784DD6071623EBBBC592F17A0D6AFED0EDE7187D21366D1834617E9CC2F5E4F6A5141C1FD189F7A07" +
                    @"64C7F21C393C176A3ABEB3E929ED7ABBD33768BE3D104DB21653413A8B0730203010001";
            }
        }

        public static string ServiceUrl => ApiHost() + _appName;

        public static string SyncfusionLicenseKey => "SYNCFUSION_LICENSE_KEY";

        public static string AppCenterKey
        {
            get
            {
                switch (Environment)
                {
                    case AppEnvironment.Development:
                        // Each platform's entry has platform=key form, and entries are joined with
                        // a semicolon.
                        return $"android=APPCENTER_ANDROID_DEVELOPMENT_KEY;" + $"ios=APPCENTER_IOS_DEVELOPMENT_KEY";

                    case AppEnvironment.Production:
                        return $"android=APPCENTER_ANDROID_PRODUCTION_KEY;" + $"ios=APPCENTER_IOS_PRODUCTION_KEY";

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Only sets Environment; call SetDefaultHost afterwards if the main host should follow the
        /// new environment.
        /// </summary>
        public static void InitialiseByBundleId(AppEnvironment configuration)
        {
            SetEnvironmentByBundleId(configuration);
        }

        private static void SetEnvironmentByBundleId(AppEnvironment configuration)
        {
            Environment = configuration;
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when the platform reported no policy errors of any kind.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
