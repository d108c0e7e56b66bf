/*
 * Holds one menu icon's data. Id, images, HasRight and TargetPageType are plain properties set
 * when the menu is built. Title and IsSelected raise change notifications through SetProperty, so
 * bound converters update when selection changes. The command plays a short press animation and
 * broadcasts "ClickedMenu" with the model as sender.
 */
using System;
using Xamarin.Forms;
using XLabs.Data;
using XLabs.Forms.Mvvm;

namespace GalveVo.Models
{
    public class MenuIconModel : ObservableObject
    {
        public MenuIconModel()
        {
        }

        public MenuIconType Id { get; set; }

        public string ImageSource { get; set; }

        public string ImageSourceSelected { get; set; }

        public bool HasRight { get; set; }

        public Type TargetPageType { get; set; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        private Command _menuIconCommand;
        public Command MenuIconCommand
        {
            get
            {

                // The command is created on first access and then cached. Its Command<Image> type
                // means the CommandParameter must be an Image.
                return _menuIconCommand ?? (_menuIconCommand = new Command<Image>(async (Image icon) =>
                  {
                      // The shrink to 0.8 over 50 ms is awaited, but the scale back to 1 is not,
                      // so the message goes out while the icon is still growing back.
                      await icon.ScaleTo(0.8, 50);
                      icon.ScaleTo(1, 50);
                      MessagingCenter.Send(this, "ClickedMenu");
                  }));
            }
        }

    }
}
