// Stand-in for Plugin.Toasts' Android part: nothing to set up here.
namespace Plugin.Toasts
{
    public class ToastNotificatorImplementation
    {
        public static void Init(Android.App.Activity activity) { }
    }
}
