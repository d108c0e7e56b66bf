/*
 * Base view model for map pages. The view assigns MapControl, SearchBar and the two images, and
 * the commands forward user actions to them. MenuShowCommand flips PanelHidden. AssistCommand and
 * SearchCommand raise events on MapControl with this view model as sender. DismissPhotoCommand
 * animates the photo image away. Each command is built on first access and cached.
 */
using System;
using Acr.UserDialogs;
using GalveVo.Controls;
using GalveVo.Models;
using Xamarin.Forms;
using XLabs.Forms.Mvvm;

namespace GalveVo.ViewModels
{
    public class BaseBaiduMapViewModel : ViewModel
    {
        public BaseBaiduMapViewModel()
        {
        }

        public GalveVo.Controls.PCLBaiduMap MapControl { get; set; }

        public Xamarin.Forms.SearchBar SearchBar { get; set; }

        public Xamarin.Forms.Image PhotViewImage { get; set; }

        public Xamarin.Forms.Image LoadDataImage { get; set; }

        private bool _panelHidden;
        public bool PanelHidden
        {
            get { return _panelHidden; }
            set { SetProperty(ref _panelHidden, value); }
        }

        private Command _menuShowCommand;
        public Command MenuShowCommand
        {
            get
            {
                return _menuShowCommand ?? (_menuShowCommand = new Command(() =>
                  {
                      // Each call flips the flag, so SetProperty always sees a changed value and
                      // notifies bindings.
                      this.PanelHidden = !this.PanelHidden;
                  }));
            }
        }

        private Command<string> _assistCommand;
        public Command<string> AssistCommand
        {
            get
            {
                return _assistCommand ?? (_assistCommand = new Command<string>((str) =>
                  {
                      // The whole command does nothing until the view has assigned MapControl.
                      if (MapControl != null)
                      {
                          // The string must be a member name of AssistIconType (case-sensitive) or
                          // a numeric value, otherwise Enum.Parse throws ArgumentException.
                          var eventArgs = new AssistEventArgs
                          {
                              AssistType = (AssistIconType)Enum.Parse(typeof(AssistIconType), str)
                          };


                          // The null-conditional call skips raising the event when no handler is
                          // attached.
                          MapControl.AssistIconEvent?.Invoke(this, eventArgs);

                      }
                  }));
            }
        }

        private Command _dismissCommand;
        public Command DismissPhotoCommand
        {
            get
            {
                return _dismissCommand ?? (_dismissCommand = new Command(async () =>
                 {
                     // The shrink to 0.7 over 250 ms is awaited so the image hides only
                     // afterwards. Scale stays at 0.7, so whatever shows the photo again must
                     // reset it.
                     await PhotViewImage.ScaleTo(0.7, 250);
                     PhotViewImage.IsVisible = false;
                 }));
            }
        }

        private Command<SearchBar> _searchCommand;
        public Command<SearchBar> SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new Command<SearchBar>((bar) =>
                {
                    // The keyboard is hidden through the platform service before the text is
                    // checked, so even an empty search dismisses it.
                    DependencyService.Get<CNServiceInterface>().HideSystemKeyBoard();
                    var content = bar.Text;
                    // Null or whitespace-only text sends nothing. Other text is trimmed before it
                    // is sent, so "  park " becomes "park".
                    if (!string.IsNullOrWhiteSpace(content))
                    {
                        MapControl.SearchBarEvent?.Invoke(this, content.Trim());
                    }
                }));
            }
        }
    }
}
