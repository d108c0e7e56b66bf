// Stand-in for XLabs.Forms (not served by NuGet): MVVM base classes, view factory and ImageButton.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace XLabs.Data
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}

namespace XLabs.Forms.Mvvm
{
    public class ViewModel : XLabs.Data.ObservableObject
    {
        /// <summary>The navigation of the page this view model is bound to.</summary>
        public INavigation Navigation { get; set; }

        public virtual void OnViewAppearing() { }

        public virtual void OnViewDisappearing() { }
    }

    /// <summary>A page that tells its view model when it appears and disappears.</summary>
    public class BaseView : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as ViewModel)?.OnViewAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as ViewModel)?.OnViewDisappearing();
        }
    }

    /// <summary>Maps each view model type to its page type, and makes pages bound to new view models.</summary>
    public static class ViewFactory
    {
        static readonly Dictionary<Type, Type> Pages = new Dictionary<Type, Type>();

        public static void Register<TView, TViewModel>() where TView : Page where TViewModel : ViewModel
        {
            Pages[typeof(TViewModel)] = typeof(TView);
        }

        public static Page CreatePage<TViewModel>(Action<TViewModel, Page> initialiser = null) where TViewModel : ViewModel, new()
        {
            var page = (Page)Activator.CreateInstance(Pages[typeof(TViewModel)]);
            var model = new TViewModel { Navigation = page.Navigation };
            initialiser?.Invoke(model, page);
            page.BindingContext = model;
            return page;
        }
    }

    public static class NavigationExtensions
    {
        public static Task PushAsync<TViewModel>(this INavigation navigation, Action<TViewModel, Page> initialiser = null, bool animated = false) where TViewModel : ViewModel, new()
        {
            return navigation.PushAsync(ViewFactory.CreatePage(initialiser), animated);
        }
    }
}

namespace XLabs.Forms.Controls
{
    public class ImageButton : Button { }
}
