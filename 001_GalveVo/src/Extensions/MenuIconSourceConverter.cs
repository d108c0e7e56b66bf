/*
 * Three one-way converters turn a menu icon's selected flag into its image, its background color
 * or its title color. Each casts the bound value straight to bool, and each ConvertBack returns
 * null, so these bindings only carry values from source to target.
 */
using System;
using System.Globalization;
using GalveVo.Models;
using GalveVo.Controls;
using Xamarin.Forms;

namespace GalveVo.Extensions
{
    public class MenuIconSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter parameter must be the ImageItemView, and its BindingContext must be a
            // MenuIconModel, because the two image paths come from that model.
            var icon = parameter as ImageItemView;
            var iconModel = icon.BindingContext as MenuIconModel;
            var isSelected = (bool)value;

            // For example, true gives ImageSourceSelected and false gives ImageSource.
            return isSelected ? iconModel.ImageSourceSelected : iconModel.ImageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class MenuIconBackgroudConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isSelected = (bool)value;

            // Selected picks the first hex color and unselected the second. MenuIconTitleConverter
            // follows the same pattern for the title text.
            return isSelected ? Xamarin.Forms.Color.FromHex("#FCFCFC") : Xamarin.Forms.Color.FromHex("#F0F2F2");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class MenuIconTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isSelected = (bool)value;

            return isSelected ? Xamarin.Forms.Color.FromHex("#0088F1") : Xamarin.Forms.Color.FromHex("#292E31");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
