using Xamarin.Forms;
using XLabs.Forms.Controls;
using ImageButton = XLabs.Forms.Controls.ImageButton;

namespace GalveVo.Controls
{
    public partial class MenuPanelView : ContentView
    {
        public MenuPanelView()
        {
            InitializeComponent();

            // The static fields hold the last constructed instance until a panel's property changes.
            _contentView = this;
            _imageButton = arowButton;
        }

        public static readonly BindableProperty IsMenuPanelHiddenProperty =
            BindableProperty.Create<MenuPanelView, bool>(p => p.IsMenuPanelHidden, false, BindingMode.TwoWay, propertyChanged: OnMenuHiddenPropertyChanged);

        private static ContentView _contentView;

        private static ImageButton _imageButton;

        public bool IsMenuPanelHidden
        {
            get { return (bool)GetValue(IsMenuPanelHiddenProperty); }
            set { SetValue(IsMenuPanelHiddenProperty, value); }
        }

        public static void OnMenuHiddenPropertyChanged(BindableObject obj, bool oldValue, bool newValue)
        {
            // Showing slides the panel up 152 units over 200 ms and flips the arrow; hiding slides
            // it down 152 units over 500 ms. Each toggle moves relative to the current Y, so
            // repeated same-direction changes would drift. The panel whose property changed moves.
            _contentView = (ContentView)obj;
            _imageButton = ((MenuPanelView)obj).arowButton;
            if (!newValue)
            {
                _contentView.LayoutTo(new Rectangle(new Point(_contentView.X, _contentView.Y - 152), new Size(_contentView.Width, _contentView.Height)), 200);
                _imageButton.RotateXTo(180, 200);
            }
            else
            {
                _contentView.LayoutTo(new Rectangle(new Point(_contentView.X, _contentView.Y + 152), new Size(_contentView.Width, _contentView.Height)), 500);
                _imageButton.RotateXTo(0, 500);
            }
        }
    }
}
