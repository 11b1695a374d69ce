/*
 * A NavigationPage subclass that only passes its root page to the base constructor.
 */
using Xamarin.Forms;

namespace ZalvoNia.View.Controls
{
    public class AppNavigationPage : NavigationPage
    {
        public AppNavigationPage(Page root) : base(root)
        {
        }
    }
}
