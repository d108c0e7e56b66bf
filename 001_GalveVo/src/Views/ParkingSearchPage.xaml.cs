using GalveVo.ViewModels;
using XLabs.Forms.Mvvm;

namespace GalveVo.Views
{
    /// <summary>
    /// Car parks found by a keyword search; tapping one offers navigation to it.
    /// </summary>
    public partial class ParkingSearchPage : BaseView
    {
        readonly ParkingSearchViewModel _viewModel = new ParkingSearchViewModel();

        public ParkingSearchPage()
        {
            InitializeComponent();
            BindingContext = _viewModel;
            parkingList.ItemSelected += (sender, e) => _viewModel.SelectedItemCommand.Execute(parkingList);
        }

        public ParkingSearchResult ParkSearchResult
        {
            get { return _viewModel.SearchResult; }
            set { _viewModel.SearchResult = value; }
        }
    }
}
