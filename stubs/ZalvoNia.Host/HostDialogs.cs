// Stand-in for the Android platform head: the platform side of Acr.UserDialogs (UserDialogs.Instance) on the
// text screen. An open alert or confirm is the top-most thing until the user taps one of its buttons; a toast
// is printed once as a line; the loading indicator is a line while it shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace ZalvoNia.Host
{
    public class HostDialogs : IUserDialogs
    {
        public class Dialog
        {
            public string Title { get; set; }

            public string Message { get; set; }

            /// <summary>The OK button first, then Cancel (a confirm).</summary>
            public string[] Buttons { get; set; }

            internal TaskCompletionSource<bool> Answer { get; } = new TaskCompletionSource<bool>();
        }

        #region Fields

        private readonly List<Dialog> _open = new List<Dialog>();
        private readonly Action<string> _print;

        #endregion

        public HostDialogs(Action<string> print)
        {
            _print = print;
        }

        #region Properties

        /// <summary>The dialog on top, or null.</summary>
        public Dialog Top
        {
            get { lock (_open) return _open.LastOrDefault(); }
        }

        public int OpenCount
        {
            get { lock (_open) return _open.Count; }
        }

        /// <summary>The loading indicator's title ("" without one) while it shows, else null.</summary>
        public string Loading { get; private set; }

        #endregion

        #region IUserDialogs

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
            => Show(new Dialog { Title = title, Message = message, Buttons = new[] { okText ?? "OK", cancelText ?? "Cancel" } }, null);

        public Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null)
            => Show(new Dialog { Title = config.Title, Message = config.Message, Buttons = new[] { config.OkText ?? "OK" } }, cancelToken);

        public void ShowLoading(string title = null) => Loading = title ?? string.Empty;

        public void HideLoading() => Loading = null;

        public void Toast(ToastConfig config) => _print("toast: " + config.Message?.Trim());

        #endregion

        /// <summary>The user taps button <paramref name="index"/> of the dialog: OK answers true.</summary>
        public void Answer(Dialog dialog, int index)
        {
            lock (_open)
            {
                if (!_open.Remove(dialog))
                    return;
            }
            dialog.Answer.TrySetResult(index == 0);
        }

        private Task<bool> Show(Dialog dialog, CancellationToken? cancelToken)
        {
            lock (_open)
                _open.Add(dialog);
            cancelToken?.Register(() => Answer(dialog, 1));
            return dialog.Answer.Task;
        }
    }
}
