/*
 * Page whose constructor builds its layout by calling InitializeComponent.
 */
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace GalveVo.Views
{
    public partial class LendSpotDetailPage :BaseView
    {
        public LendSpotDetailPage()
        {
            InitializeComponent ();
        }

    }
}
