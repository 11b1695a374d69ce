/*
 * Code-behind for a navigation bar view; the constructor only loads the view's compiled XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.UserControls.NavigationBar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBarView : ContentView
    {
        public NavigationBarView()
        {
            InitializeComponent();
        }
    }
}
