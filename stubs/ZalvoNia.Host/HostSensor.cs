// Stand-in for the Android platform head: the phone's fingerprint (or, with the start option `--sensor face`, face)
// sensor behind Plugin.Fingerprint's CrossFingerprint.Current. A request waits, shown on the screen, until the user
// answers it (`finger ok|fail`) or the prompt is cancelled.
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace ZalvoNia.Host
{
    public class HostSensor : IFingerprint
    {
        private TaskCompletionSource<FingerprintAuthenticationResult> _pending;

        public HostSensor(AuthenticationType type)
        {
            Type = type;
        }

        /// <summary>Fingerprint or Face.</summary>
        public AuthenticationType Type { get; }

        /// <summary>The request that waits for a finger, or null.</summary>
        public AuthenticationRequestConfiguration Request { get; private set; }

        #region IFingerprint

        /// <summary>The phone has an enrolled sensor.</summary>
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(true);

        public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(Type);

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
        {
            Answer(false);
            Request = authRequestConfig;
            _pending = new TaskCompletionSource<FingerprintAuthenticationResult>();
            return _pending.Task;
        }

        #endregion

        /// <summary>A finger on the sensor (recognised or not), or the prompt cancelled (false).</summary>
        public bool Answer(bool authenticated)
        {
            var pending = _pending;
            if (pending == null)
                return false;
            _pending = null;
            Request = null;
            pending.TrySetResult(new FingerprintAuthenticationResult { Authenticated = authenticated });
            return true;
        }
    }
}
