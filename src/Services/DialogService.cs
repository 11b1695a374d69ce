/*
 * Routes user-facing prompts, alerts, loading indicators and toasts through the shared
 * UserDialogs.Instance, so callers never touch the dialog library directly. The class keeps no
 * state of its own; ShowLoading and HideLoading act on the library's single loading indicator and
 * are meant to be called as a pair.
 */
using Acr.UserDialogs;

using ZalvoNia.Constants;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ZalvoNia.Services
{
    public class DialogService : IDialogService
    {
        /// <summary>
        /// The arguments are reordered for ConfirmAsync, which takes the title second, so the
        /// optional title here still lands in the right slot.
        /// </summary>
        public Task<bool> Confirm(string message, string okText, string cancelText, string title = null)
        => UserDialogs.Instance.ConfirmAsync(message, title, okText, cancelText);

        public Task ShowErrorsAlert(IEnumerable<ResponseError> errors)
        {
            // Each error becomes one bullet line of the form "• [Key] Value", joined with
            // newlines. Two errors give two lines, an empty sequence gives an empty message, and a
            // null sequence makes Select throw.
            return UserDialogs.Instance
                   .AlertAsync(new AlertConfig
                   {
                       OkText = "OK",
                       Message = string.Join(Environment.NewLine, errors.Select(x => $"• [{x.Key}] {x.Value}")),
                       Title = "Error",
                   });
        }

        public Task Alert(string message, string title = null, string okText = null, CancellationToken? cancellationToken = null)
        {
            // A missing button label falls back to "OK", and any label is upper-cased, so "cancel"
            // is shown as "CANCEL".
            okText ??= "OK";
            return UserDialogs.Instance
                   .AlertAsync(new AlertConfig
                   {
                       OkText = okText.ToUpper(),
                       Message = message,
                       Title = title
                   }, cancellationToken);
        }
        public Task OkAlert(string message)
        {
            return UserDialogs.Instance
                   .AlertAsync(new AlertConfig
                   {
                       OkText = "OK",
                       Message = message,
                       Title = null,
                   });
        }

        public void ShowLoading(string title = null)
        {
            // The indicator stays on screen until HideLoading is called, so an early return or
            // exception in the caller can leave it showing.
            UserDialogs.Instance.ShowLoading(title);
        }
        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }

        public void Toast(string message)
        {
            // Null, empty and whitespace-only messages are skipped, so no blank toast appears.
            if (!string.IsNullOrWhiteSpace(message))
            {
                // A leading space is prepended to the text; the toast lasts 4000 ms and uses the
                // app theme colours converted to System.Drawing.Color.
                UserDialogs.Instance.Toast(new ToastConfig($" {message}")
                {
                    Duration = TimeSpan.FromMilliseconds(4000),
                    MessageTextColor = (System.Drawing.Color)AppTheme.PaletteColor3,
                    BackgroundColor = (System.Drawing.Color)AppTheme.DarkAppBackgroundColor
                });
            }
        }
    }
}
