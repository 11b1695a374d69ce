/*
 * Declares navigation keyed by view model type: generic calls take a BasePageViewModel subtype,
 * the WithData variants add one parameter object, and pages and popups each have their own close
 * calls.
 */
using ZalvoNia.ViewModels.Pages;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace ZalvoNia.Interfaces.Services
{
    public interface INavigationService
    {
        Task Init();

        Task ShowPageAsync<TViewModel>(bool menuEnabled = true)
            where TViewModel : BasePageViewModel;

        Task ShowPageWithDataAsync<TViewModel>(object parameter, bool menuEnabled = true)
            where TViewModel : BasePageViewModel;

        /// <summary>
        /// Unlike the generic overloads, this non-generic one has no default for menuEnabled and no
        /// BasePageViewModel constraint on the type.
        /// </summary>
        Task ShowPageAsync(System.Type type, bool menuEnabled);

        Task ClosePageAsync(bool animated = false);

        Task CloseAllPagesAsync(bool animated = false);

        Task ShowPopupAsync<TViewModel>()
            where TViewModel : BasePageViewModel;

        Task ShowPopupWithDataAsync<TViewModel>(object parameter)
            where TViewModel : BasePageViewModel;

        Task ClosePopupAsync(bool refreshParentpage = false);

        Task AppendToTitle(string title);

        Task OpenMasterDetailPage();

        Task CloseMasterDetailPage();
    }
}
