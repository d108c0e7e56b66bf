/*
 * Compares a bound StopInfo's StopName with the Text of a Label passed as the converter parameter,
 * and returns false when they match and true otherwise.
 */
namespace GalveVo.Extensions
{
    using GalveVo.Models;
    using System;
    using Xamarin.Forms;

    public class ViewCellVisibleConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any failure, such as a value that is not a StopInfo or a parameter that is not a
            // Label, is caught and yields false, the same result as a match.
            try
            {
                StopInfo st = value as StopInfo;
                string stopname = (parameter as Label).Text;
                // string.Equals is an ordinal, case-sensitive comparison, so names that differ
                // only in case or spacing count as different.
                if (st.StopName.Equals(stopname))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {

                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
