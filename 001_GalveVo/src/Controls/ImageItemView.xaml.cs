using Xamarin.Forms;

namespace GalveVo.Controls
{
    /// <summary>
    /// One menu entry: its icon and title, bound to a MenuIconModel.
    /// </summary>
    public partial class ImageItemView : ContentView
    {
        public ImageItemView()
        {
            InitializeComponent();
        }
    }
}
