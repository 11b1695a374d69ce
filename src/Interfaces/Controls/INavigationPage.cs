/*
 * One asynchronous callback, OnPopupClose, returning a Task for callers to await.
 */
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.Controls
{
    public interface INavigationPage
    {
        Task OnPopupClose();
    }
}
