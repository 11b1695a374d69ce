/*
 * Gives each list row a border thickness of 1 on left, top and right, adding the bottom edge only
 * for the item whose display position equals the source item count minus one.
 */
using System;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace ZalvoNia.Converters
{
    public class IndexToPaddingConverter : IValueConverter
    {
        #region IValueConverter implementation
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var collectionView = parameter as SfListView;
            var dataIndex = collectionView.DataSource.DisplayItems.IndexOf(value);
            // Example: with 5 items lastItemIndex is 4; with none it is -1, which also matches an
            // item IndexOf cannot find.
            var lastItemIndex = collectionView.DataSource.Items.Count - 1;

            if (dataIndex == lastItemIndex)
            {
                return new Thickness(1, 1, 1, 1);
            }
            return new Thickness(1, 1, 1, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
