// Stand-in for Umeng's analytics and update service: calls that show nothing.
using Android.Content;

namespace Com.Umeng.Analytics
{
    public static class MobclickAgent
    {
        public static void SetAutoLocation(bool enabled) { }
        public static void OnResume(Context context) { }
        public static void OnPause(Context context) { }
    }
}

namespace Com.Umeng.Update
{
    public static class UmengUpdateAgent
    {
        public static void Update(Context context) { }
    }
}
