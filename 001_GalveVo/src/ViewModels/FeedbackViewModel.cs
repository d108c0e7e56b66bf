/*
 * Backs the feedback form: it holds the title, content and contact entered by the user plus a
 * version label, checks the fields and hands a FeedbackItem to the platform service. Submitting
 * does not close the page by itself. The page closes only when the service sends the
 * "FeedbackSucess" message, which this view model listens for only while its view is on screen.
 */
namespace GalveVo.ViewModels
{
    using Xamarin.Forms;
    using XLabs.Forms.Mvvm;

    public class FeedbackViewModel:ViewModel
    {
        private Command _popupCommand;
        private string _title;
        private string _content;
        private string _contact;
        private string _version;
        private Command _submitCommand;

        public FeedbackViewModel()
        {
            try
            {
                // A missing "version" key or a null stored value throws and is caught, so the
                // label falls back to V1.0.
                SysVersion = "版本:V" + Application.Current.Properties["version"].ToString();
            }
            catch
            {
                SysVersion = "版本:V1.0";
            }
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public Command PopupCommand
        {
            get
            {
                return _popupCommand??(_popupCommand=new Command(() =>
                {
                    Application.Current.MainPage.Navigation.PopModalAsync();
                }));
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                SetProperty(ref _title, value);
            }
        }

        public string Content
        {
            get
            {
                return _content;
            }

            set
            {
                SetProperty(ref _content, value);
            }
        }

        public string Contact
        {
            get
            {
                return _contact;
            }

            set
            {
                SetProperty(ref _contact, value);
            }
        }

        public string SysVersion
        {
            get
            {
                return _version;
            }

            set
            {
                SetProperty(ref _version, value);
            }
        }

        public Command SubmitAdviceCommand
        {
            get
            {
                return _submitCommand ?? (_submitCommand = new Command(() =>
                {
                    // Fields are checked in the order title, content, contact. Only the first one
                    // that is empty or whitespace-only gets an error, and nothing is sent.
                    if (string.IsNullOrWhiteSpace(Title))
                    {
                        Acr.UserDialogs.UserDialogs.Instance.ShowError("标题不能为空", 1);
                    }
                    else if (string.IsNullOrWhiteSpace(Content))
                    {
                        Acr.UserDialogs.UserDialogs.Instance.ShowError("内容不能为空", 1);
                    }
                    else if (string.IsNullOrWhiteSpace(Contact))
                    {
                        Acr.UserDialogs.UserDialogs.Instance.ShowError("联系方式不能为空", 1);
                    }
                    else
                    {
                        // The service call's result is not used here. submitTime is stamped by
                        // FeedbackItem's constructor at the moment the button is pressed.
                        DependencyService.Get<CNServiceInterface>().SubmitFeedback(new FeedbackItem
                        {
                            title = Title,
                            contact = Contact,
                            content = Content
                        });
                    }
                }));
            }
        }

        public override void OnViewAppearing()
        {
            // The message name must match the sender's spelling exactly, or the page never closes
            // after a successful submission.
            MessagingCenter.Subscribe<CNServiceInterface>(this,"FeedbackSucess", (inter) =>
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
            });

        }

        public override void OnViewDisappearing()
        {
            // Unsubscribing when the view goes away means a success message that arrives later no
            // longer triggers a pop from this view model.
            MessagingCenter.Unsubscribe<CNServiceInterface>(this, "FeedbackSucess");
        }
    }
}
