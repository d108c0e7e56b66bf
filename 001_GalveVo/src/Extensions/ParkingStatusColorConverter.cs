/*
 * Maps a parking status, given as a numeric string, to a Xamarin.Forms color for bindings. Known
 * codes get fixed colors, other numbers get one fallback color, and unreadable input gets another.
 */
using System;
using System.Globalization;
using GalveVo.ViewModels;
using Xamarin.Forms;

namespace GalveVo.Extensions
{
    public class ParkingStatusColorConverter :IValueConverter
    {
        #region IValueConverter implementation

        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {

            try
            {
                var status = (string)value;
                // Parsing uses the current culture. For example, "1" gives Red and "7" gives Aqua.
                // Null, "abc", "70000" or a non-string value all land in the catch as Olive.
                switch (short.Parse (status))
                {
                case 0:
                    return Color.Blue;

                case 1:
                    return Color.Red;

                case 2:
                    return Color.Black;
                default:
                    return Color.Aqua;
                }
            }
            catch (Exception)
            {
                return Color.Olive;
            }
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
