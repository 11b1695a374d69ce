/*
 * Calls a request under a Polly policy that catches any exception and, up to retryCount times, waits
 * delaySeconds before calling it again. The onRetry callback does nothing.
 */
using System;
using System.Threading.Tasks;
using Polly;
using ZalvoNia.Constants;

namespace ZalvoNia.Extensions
{
    public static class TaskExtensions
    {
        public async static Task<T> Polly<T>(
            this Func<Task<T>> task,
            int retryCount = AppSettings.ApiRetryCount,
            int delaySeconds = AppSettings.ApiDelaySeconds)
        => await Policy.Handle<Exception>()
                .WaitAndRetryAsync(retryCount,
                    retryAttempt => TimeSpan.FromSeconds(delaySeconds),
                    onRetry: (exception, timeSpan, context) =>
                    {
                        return;
                    })
                .ExecuteAsync(async () => await task());
    }
}
