/*
 * Base view model for pages. Init, OnAppearing and OnDisappearing are lifecycle hooks for derived
 * pages to override, and by default each returns a completed task. It also exposes a border colour
 * for binding.
 */
using ZalvoNia.Customs;
using ZalvoNia.Services;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    public class BasePageViewModel : ExtendedBindableObject
    {
        /// <summary>
        /// Receives the page's navigation parameter, which the default ignores.
        /// </summary>
        public virtual Task Init(object parameter)
        {

            return Task.CompletedTask;
        }

        public virtual Task OnAppearing()
        {
            return Task.CompletedTask;
        }

        public virtual Task OnDisappearing()
        {
            return Task.CompletedTask;
        }

        public Color BorderColor
        {
            get
            {
                return Device.RuntimePlatform == Device.Android ? Color.LightGray : Color.LightGray;
            }
            
        }
    }
}
