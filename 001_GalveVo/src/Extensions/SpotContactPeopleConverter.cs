/*
 * Turns a lend-spot record into the first character of its contact name. Blank names, null values
 * and values of other types all give an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace GalveVo.Extensions
{
    public class SpotContactPeopleConverter :IValueConverter
    {
        #region IValueConverter implementation

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {

            try
            {
                var spot = value as SpotsLendInfo;
                // A null from the as-cast throws here and is caught, which returns an empty
                // string.
                if (!string.IsNullOrWhiteSpace (spot.contactPeople))
                    return spot.contactPeople.Substring (0, 1);

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
