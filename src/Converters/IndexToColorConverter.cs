/*
 * Alternates list row backgrounds by each item's position among the list's displayed items: even
 * positions get PaletteColor2, odd ones the app background.
 */
using System;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using ZalvoNia.Constants;

namespace ZalvoNia.Converters
{
    public class IndexToColorConverter : IValueConverter
    {
        #region IValueConverter implementation
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must pass the SfListView as parameter; anything else leaves
            // collectionView null and the next line throws.
            var collectionView = parameter as SfListView;
            var dataIndex = collectionView.DataSource.DisplayItems.IndexOf(value);

            // An item not found gives -1, and -1 % 2 is -1, so it takes the background color.
            if (dataIndex % 2 == 0)
            {
                return AppTheme.PaletteColor2;
            }
            else
            {
                return AppTheme.AppBackgroundColor;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
        #endregion
    }
}
