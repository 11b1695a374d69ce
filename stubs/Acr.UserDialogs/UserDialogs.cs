// Stand-in for Acr.UserDialogs: the platform's dialogs (alert, confirm, loading, toast) behind
// UserDialogs.Instance, which the platform head sets at start as its Init would. Only the members the app calls.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);

        Task AlertAsync(AlertConfig config, CancellationToken? cancelToken = null);

        void ShowLoading(string title = null);

        void HideLoading();

        void Toast(ToastConfig config);
    }

    public static class UserDialogs
    {
        /// <summary>Set by the platform head.</summary>
        public static IUserDialogs Instance { get; set; }
    }

    public class AlertConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; }
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public TimeSpan Duration { get; set; }

        public System.Drawing.Color MessageTextColor { get; set; }

        public System.Drawing.Color BackgroundColor { get; set; }
    }
}
