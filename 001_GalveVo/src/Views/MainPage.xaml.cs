using GalveVo.ViewModels;
using XLabs.Forms.Mvvm;

namespace GalveVo.Views
{
    /// <summary>
    /// The map screen; its view model drives the map, search bar, picture viewer and refresh button.
    /// </summary>
    public partial class MainPage : BaseView
    {
        public MainPage()
        {
            InitializeComponent();
            BindingContext = new MainPageViewModel
            {
                MapControl = baiduMap,
                SearchBar = searchBar,
                PhotViewImage = photoImage,
                LoadDataImage = loadDataImage
            };
        }
    }
}
