/*
 * Extends the Syncfusion segmented control so that each CustomSegmentView's view model tracks
 * selection: on a selection change, the handler clears the flag on the currently flagged item and
 * sets it on the item at the new SelectedIndex.
 */
using System.Collections.ObjectModel;
using System.Linq;
using FFImageLoading.Forms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

#pragma warning disable CS0114 // Member hides inherited member; missing override keyword
#pragma warning disable CS0108
namespace ZalvoNia.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSegmentController : SfSegmentedControl
    {
        public CustomSegmentController()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }

        void Handle_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            var segmentController = sender as SfSegmentedControl;
            var viewItems = segmentController.ItemsSource as ObservableCollection<CustomSegmentView>;

            // Clearing runs before setting, so reselecting the same index still ends with that
            // item's flag true.
            viewItems.FirstOrDefault(x => x.ViewModel.IsSelected).ViewModel.IsSelected = false;
            viewItems[segmentController.SelectedIndex].ViewModel.IsSelected = true;
        }
    }
}
