/*
 * Starts the app by storing the version string passed in as an application property, then building
 * the main page. GetMainPage registers each view with the view model the XLabs ViewFactory pairs
 * it with, then creates MainPage.
 */
using GalveVo.Extensions;
using GalveVo.ViewModels;
using XLabs.Forms;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;
using GalveVo.Views;
using Acr.UserDialogs;

namespace GalveVo
{
    public partial class App : Xamarin.Forms.Application
    {
        public App(string version)
        {
            InitializeComponent();
            // The key is added only when absent, so a stored version is never replaced, and Add
            // cannot throw on a duplicate key.
            if (!Xamarin.Forms.Application.Current.Properties.ContainsKey("version"))
            {
                Xamarin.Forms.Application.Current.Properties.Add("version", version);
            }
            MainPage = GetMainPage();
        }

        public static Xamarin.Forms.Page GetMainPage()
        {
            ViewFactory.Register<NavigationPage, MainPageViewModel>();
            ViewFactory.Register<BusPredicationPage, BusPredicationViewModel>();
            ViewFactory.Register<LendSpotDetailPage, LendSpotDetailViewModel>();

            return new MainPage();
        }
    }
}
