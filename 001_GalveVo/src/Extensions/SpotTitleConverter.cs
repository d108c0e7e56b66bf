/*
 * Turns a bound SpotsLendInfo into a display title for one-way bindings, preferring the building
 * name and falling back to the company name.
 */
namespace GalveVo.Extensions
{
    using System;
    using Xamarin.Forms;

    public class SpotTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SpotsLendInfo info = value as SpotsLendInfo;
            // A building name that is null, empty or only whitespace counts as missing, so the
            // company name is returned instead.
            if (string.IsNullOrWhiteSpace(info.buildingName))
            {
                return info.company;
            }
            else
            {
                return info.buildingName;
            }
        }

        /// <summary>
        /// The conversion is one-way; ConvertBack returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
