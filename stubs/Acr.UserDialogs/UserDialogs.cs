// Stand-in for Acr.UserDialogs (not served by NuGet). Each dialog is printed as a line on
// standard output; a question waits in UserDialogs.Pending until the phone (or a test) answers it.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "OK";
        public string CancelText { get; set; } = "Cancel";
    }

    /// <summary>A question on screen: its buttons, and the answer it waits for.</summary>
    public class PendingDialog
    {
        readonly TaskCompletionSource<string> _answer = new TaskCompletionSource<string>();
        public string Title { get; internal set; }
        public string[] Options { get; internal set; }
        /// <summary>The text given back when the dialog is dismissed.</summary>
        public string Dismiss { get; internal set; }
        internal Task<string> Task => _answer.Task;

        public void Answer(string option)
        {
            UserDialogs.Pending = null;
            _answer.TrySetResult(option);
        }
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null);
        void HideLoading();
        void ShowError(string message, int timeoutMillis = 2000);
        void ShowSuccess(string message, int timeoutMillis = 2000);
        void Toast(string message);
        Task<bool> ConfirmAsync(ConfirmConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = "OK", string cancelText = "Cancel");
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        /// <summary>The question now waiting for an answer, or null.</summary>
        public static PendingDialog Pending { get; internal set; }

        /// <summary>
        /// This stub ignores topActivity, while the Android library's Init keeps it to find the
        /// activity that shows dialogs.
        /// </summary>
        public static void Init(Func<object> topActivity) { }

        static void Print(string kind, string text)
        {
            Console.WriteLine("[" + kind + "] " + text);
        }

        public void ShowLoading(string title = null) { Print("loading", title); }
        /// <summary>
        /// Does nothing here, while the library's HideLoading closes the loading dialog opened by
        /// ShowLoading.
        /// </summary>
        public void HideLoading() { }
        /// <summary>
        /// timeoutMillis is ignored here because the message is only printed, while the library
        /// keeps it on screen for that long.
        /// </summary>
        public void ShowError(string message, int timeoutMillis = 2000) { Print("error", message); }
        public void ShowSuccess(string message, int timeoutMillis = 2000) { Print("success", message); }
        public void Toast(string message) { Print("toast", message); }

        public Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            return ConfirmAsync(config.Message, config.Title, config.OkText, config.CancelText);
        }

        public async Task<bool> ConfirmAsync(string message, string title = null, string okText = "OK", string cancelText = "Cancel")
        {
            var text = string.IsNullOrEmpty(message) ? title : title + " " + message;
            var answer = await Ask("confirm", text, new[] { okText, cancelText }, cancelText);
            return answer == okText;
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons)
        {
            return Ask("sheet", title, buttons, cancel ?? destructive);
        }

        static Task<string> Ask(string kind, string title, string[] options, string dismiss)
        {
            var dialog = new PendingDialog { Title = title, Options = options, Dismiss = dismiss };
            Print(kind, title + " [" + string.Join(" | ", options) + "]" + (dismiss != null && Array.IndexOf(options, dismiss) < 0 ? " (" + dismiss + ")" : ""));
            Pending = dialog;
            return dialog.Task;
        }
    }
}
