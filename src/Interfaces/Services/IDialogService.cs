/*
 * Declares the dialog calls: Confirm resolves to a bool, and the alert and error-list calls return
 * awaitable tasks. The loading indicator and toast calls are void and cannot be awaited.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZalvoNia.Models;

namespace ZalvoNia.Interfaces.Services
{
    public interface IDialogService
    {
        Task<bool> Confirm(string message, string okText, string cancelText, string title = null);
        Task ShowErrorsAlert(IEnumerable<ResponseError> errors);
       
        Task Alert(string message, string title = null, string okText = null, CancellationToken? cancellationToken = null);
        
        Task OkAlert(string message);

        void ShowLoading(string title = null);
        void HideLoading();
        void Toast(string message);
    }
}
