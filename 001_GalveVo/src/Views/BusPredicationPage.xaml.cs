using GalveVo.Models;
using GalveVo.ViewModels;
using XLabs.Forms.Mvvm;

namespace GalveVo.Views
{
    /// <summary>
    /// Up and down stop lists of one bus line; tapping a stop queries its next bus.
    /// </summary>
    public partial class BusPredicationPage : BaseView
    {
        readonly BusPredicationViewModel _viewModel = new BusPredicationViewModel();

        public BusPredicationPage()
        {
            InitializeComponent();
            BindingContext = _viewModel;
            upList.ItemSelected += (sender, e) => _viewModel.SelectedItemCommand.Execute(upList);
            downList.ItemSelected += (sender, e) => _viewModel.SelectedItemCommand.Execute(downList);
        }

        public BusLineBaseInfo BuslineResult
        {
            get { return _viewModel.BusLineInfo; }
            set { _viewModel.BusLineInfo = value; }
        }
    }
}
