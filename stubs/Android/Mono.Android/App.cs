// Stand-in for Mono.Android's app model: Application, Activity lifecycle, Intent, system services, Toast and Log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>The phone's main looper: queued work run on one thread, with a SynchronizationContext posting to it.</summary>
    public static class MainLoop
    {
        static readonly Queue<Action> queue = new Queue<Action>();
        static int thread = -1;
        public static readonly SynchronizationContext Context = new LoopContext();
        public static bool IsMainThread => thread == -1 || Thread.CurrentThread.ManagedThreadId == thread;

        public static void Post(Action action)
        {
            lock (queue) { queue.Enqueue(action); Monitor.PulseAll(queue); }
        }

        /// <summary>Thread-pool workers busy now (background work such as web service calls), besides the caller.</summary>
        public static int BackgroundWork
        {
            get
            {
                int free, maxWorkers, io;
                ThreadPool.GetAvailableThreads(out free, out io);
                ThreadPool.GetMaxThreads(out maxWorkers, out io);
                return maxWorkers - free - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
            }
        }

        /// <summary>Runs queued work on this thread (from then on the main thread). With quietMs, it returns once
        /// nothing has been queued for that long and no background work beyond what ran at the start (a test host's own) is running; without, when the queue is empty.</summary>
        public static void RunUntilIdle(int quietMs = 0)
        {
            int host = BackgroundWork;
            thread = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(Context);
            while (true)
            {
                Action next;
                lock (queue)
                {
                    if (queue.Count == 0 && quietMs > 0) Monitor.Wait(queue, quietMs);
                    if (queue.Count == 0 && (quietMs == 0 || BackgroundWork <= host)) return;
                    if (queue.Count == 0) continue;
                    next = queue.Dequeue();
                }
                next();
            }
        }

        class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { MainLoop.Post(() => d(state)); }
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label, Icon, Theme;
        public bool MainLauncher, NoHistory;
        public ConfigChanges ConfigurationChanges;
        public LaunchMode LaunchMode;
        public ScreenOrientation ScreenOrientation;
    }

    public class Application : Content.Context
    {
        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        internal static readonly List<IActivityLifecycleCallbacks> Callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { Callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { Callbacks.Remove(callback); }
    }

    /// <summary>An activity on the phone's back stack; StartActivity launches the next one from the main loop.</summary>
    public class Activity : Content.Context
    {
        static readonly List<Activity> stack = new List<Activity>();
        public static IReadOnlyList<Activity> Stack => stack;
        public static Activity Current => stack.LastOrDefault();
        Views.Window _window;
        public Views.Window Window => _window ?? (_window = new Views.Window(this));

        void Tell(Action<Application.IActivityLifecycleCallbacks> call) { foreach (var c in Application.Callbacks.ToList()) call(c); }
        protected virtual void OnCreate(Bundle savedInstanceState) { Tell(c => c.OnActivityCreated(this, savedInstanceState)); }
        protected virtual void OnStart() { Tell(c => c.OnActivityStarted(this)); }
        protected virtual void OnResume() { Tell(c => c.OnActivityResumed(this)); }
        protected virtual void OnPause() { Tell(c => c.OnActivityPaused(this)); }
        protected virtual void OnStop() { Tell(c => c.OnActivityStopped(this)); }
        protected virtual void OnDestroy() { Tell(c => c.OnActivityDestroyed(this)); }
        public virtual void OnBackPressed() { Finish(); }

        public void Finish()
        {
            bool top = Current == this;
            if (top) OnPause();
            stack.Remove(this);
            if (top && Current != null) { Console.WriteLine("[activity] " + Current.GetType().Name); Current.OnStart(); Current.OnResume(); }
            OnStop();
            OnDestroy();
        }

        internal static void Launch(Type type)
        {
            var prev = Current;
            prev?.OnPause();
            var activity = (Activity)Activator.CreateInstance(type);
            stack.Add(activity);
            Console.WriteLine("[activity] " + type.Name);
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnResume();
            if (prev == null) return;
            prev.OnStop();
            if (prev.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) { stack.Remove(prev); prev.OnDestroy(); }
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class ActivityNotFoundException : Exception { }

    public class Intent : Java.Lang.Object
    {
        public Intent() { }
        public Intent(Context packageContext, Type type) { Type = type; }
        public Type Type { get; }
        public string Action { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
    }

    public abstract partial class Context
    {
        public const string LocationService = "location", InputMethodService = "input_method", LayoutInflaterService = "layout_inflater";

        internal XElement Manifest => XDocument.Load(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "Properties", "AndroidManifest.xml")).Root;
        public string PackageName => (string)Manifest.Attribute("package");
        public PackageManager PackageManager => new PackageManager(this);

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LocationService: return new Locations.LocationManager();
                case InputMethodService: return new Views.InputMethods.InputMethodManager();
                case LayoutInflaterService: return new Views.LayoutInflater(this);
                default: return null;
            }
        }

        /// <summary>An intent for an activity type launches it from the main loop; an action intent is printed.</summary>
        public void StartActivity(Intent intent)
        {
            // An action intent is only printed here; Android starts an activity that handles the
            // action, or throws ActivityNotFoundException when none does.
            if (intent.Type != null) MainLoop.Post(() => Activity.Launch(intent.Type));
            else Console.WriteLine("[intent] " + intent.Action);
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName;
    }

    public class PackageManager : Java.Lang.Object
    {
        readonly Context _context;
        internal PackageManager(Context context) { _context = context; }
        /// <summary>Reads the version from the AndroidManifest.xml copied beside the app's assembly.</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // The package name and flags are ignored, so any name gives this app's version;
            // Android throws PackageManager.NameNotFoundException for a package that is not
            // installed.
            return new PackageInfo { VersionName = (string)_context.Manifest.Attribute(Views.LayoutInflater.Ns + "versionName") };
        }
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps", NetworkProvider = "network";
        public bool IsProviderEnabled(string provider)
        {
            // The network provider always reports enabled, and gps only reports disabled when
            // PHONE_GPS is "off"; Android reads the phone's location settings instead.
            return provider != GpsProvider || Environment.GetEnvironmentVariable("PHONE_GPS") != "off";
        }
    }
}

namespace Android.Views
{
    public partial class View
    {
        public int Id { get; set; }
        public OS.IBinder WindowToken { get; internal set; }

        public T FindViewById<T>(int id) where T : View
        {
            if (Id == id) return this as T;
            if (this is ViewGroup g)
                foreach (var child in g.Children) { var v = child.FindViewById<T>(id); if (v != null) return v; }
            return null;
        }
    }

    /// <summary>An activity's window: its top view carries the window's token.</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Content.Context context) { DecorView = new View(context) { WindowToken = new OS.Binder() }; }
        public View DecorView { get; }
    }

    /// <summary>Builds a layout file from the app's Resources/layout as a ViewGroup of its TextViews.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";
        readonly Content.Context _context;
        public LayoutInflater(Content.Context context) { _context = context; }

        /// <summary>
        /// Only TextView elements become views, and root is ignored; Android builds every element
        /// of the layout and, given a root, attaches the result to it and returns the root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var layout = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetTypes())
                .First(t => t.Name == "Layout" && t.DeclaringType?.Name == "Resource" && t.GetFields().Any(f => f.IsLiteral && (int)f.GetRawConstantValue() == resource));
            var name = layout.GetFields().First(f => (int)f.GetRawConstantValue() == resource).Name;
            var ids = layout.DeclaringType.GetNestedType("Id");
            var file = Path.Combine(Path.GetDirectoryName(layout.Assembly.Location), "Resources", "layout", name + ".xml");
            var group = new ViewGroup(_context);
            foreach (var e in XDocument.Load(file).Descendants().Where(e => e.Name.LocalName == "TextView"))
            {
                var id = ((string)e.Attribute(Ns + "id"))?.Split('/').Last();
                group.Children.Add(new Widget.TextView(_context) { Id = id == null ? 0 : (int)ids.GetField(id).GetRawConstantValue() });
            }
            return group;
        }
    }
}

namespace Android.Views.InputMethods
{
    using Android.OS;

    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { Console.WriteLine("[keyboard] hidden"); return true; }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class Toast : Java.Lang.Object
    {
        string _text;
        /// <summary>
        /// The duration is ignored and Show prints the text once; Android shows the toast on screen
        /// for the short or long time.
        /// </summary>
        public static Toast MakeText(Content.Context context, string text, ToastLength duration) { return new Toast { _text = text }; }
        public void Show() { Console.WriteLine("[toast] " + _text); }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Nothing is written and 0 is returned; Android writes the message to the log and returns
        /// the number of bytes written.
        /// </summary>
        public static int Info(string tag, string msg) { return 0; }
    }
}
