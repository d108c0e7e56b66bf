/*
 * Feedback screen: each page creates its own FeedbackViewModel and binds to it.
 */
using GalveVo.ViewModels;
using XLabs.Forms.Mvvm;

namespace GalveVo.Views
{
    public partial class FeedbackPage : BaseView
    {
        public FeedbackPage()
        {
            InitializeComponent();
            BindingContext = new FeedbackViewModel();
        }
    }
}
