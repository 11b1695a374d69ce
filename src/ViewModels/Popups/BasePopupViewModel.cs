/*
 * Base for popup view models that keeps the navigation and dialog services and can close itself
 * after a delay. Assigning AutocloseDuration, in seconds, starts a one-shot timer. That timer
 * calls ClosePopup on the main thread unless the token it captured was cancelled first. ClosePopup
 * cancels any pending timer before closing, so a manual close and the timer don't both close.
 */
using ZalvoNia.Interfaces.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalvoNia.ViewModels.Pages;

namespace ZalvoNia.ViewModels.Popups
{
    public class BasePopupViewModel: BasePageViewModel
    {
        double _autocloseDuration;

        protected double AutocloseDuration
        {
            get => _autocloseDuration;
            set
            {
                _autocloseDuration = value;
                // A value of zero or below starts no timer.
                StartAutocloseTimer();
            }
        }
        protected readonly INavigationService _navigationService;
        protected readonly IDialogService _dialogService;

        CancellationTokenSource cancellation;

        public BasePopupViewModel()
        {

        }

        public BasePopupViewModel(INavigationService navigationService,
                              IDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public async Task ClosePopup()
        {
            // Swaps in a fresh source and cancels the old one atomically, so a timer that captured
            // the old token sees the cancellation and skips its close.
            if (cancellation != null)
                Interlocked.Exchange(ref cancellation, new CancellationTokenSource()).Cancel();

            await _navigationService.ClosePopupAsync(false);
        }

        void StartAutocloseTimer()
        {
            if (AutocloseDuration > 0)
            {
                cancellation = new CancellationTokenSource();

                // The local copy ties this timer to this source only; later swaps of the field
                // don't change what the callback checks.
                var cts = cancellation;

                Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(AutocloseDuration), () =>
                {
                    if (!cts.IsCancellationRequested)
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ClosePopup();
                        });
                    }

                    // Returning false stops Device.StartTimer after one tick, so the timer fires
                    // once.
                    return false;
                });
            }
        }
    }
}
