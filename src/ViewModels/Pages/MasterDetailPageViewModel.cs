/*
 * Backs the main master-detail page and adds no state or behaviour of its own.
 */
namespace ZalvoNia.ViewModels.Pages
{
    [Attributes.Page(typeof(View.Pages.MasterDetailPageMain))]
    public class MasterDetailPageViewModel : BasePageViewModel
    {
        public MasterDetailPageViewModel():base()
        {

        }

    }
}
