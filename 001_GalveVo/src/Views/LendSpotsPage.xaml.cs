/*
 * Binds the page to a LendSpotsViewModel that gets this page's Navigation; a selection in spotList
 * runs SelectedItemCommand with the list itself.
 */
using GalveVo.ViewModels;
using XLabs.Forms.Mvvm;

namespace GalveVo.Views
{
    public partial class LendSpotsPage : BaseView
    {
        public LendSpotsPage()
        {
            InitializeComponent();
            var viewModel = new LendSpotsViewModel { Navigation = Navigation };
            BindingContext = viewModel;
            spotList.ItemSelected += (sender, e) => viewModel.SelectedItemCommand.Execute(spotList);
        }
    }
}
