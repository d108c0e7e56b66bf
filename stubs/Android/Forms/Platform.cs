// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, platform services on the main loop, modal navigation and renderers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PlatformServices();
            // The idiom is always Phone here, while Xamarin.Forms on Android chooses Phone or
            // Tablet from the device's screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        }

        class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// Gives an empty dictionary, while the Android platform supplies its device styles
            /// here.
            /// </summary>
            public IResourceDictionary GetSystemResources() { return new ResourceDictionary(); }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type element, Type renderer) { Element = element; Renderer = renderer; }
        public Type Element { get; }
        public Type Renderer { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainLoop.IsMainThread;
        /// <summary>
        /// Always Light here, while Xamarin.Forms reads the device's night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) { MainLoop.Post(action); }
        public Ticker CreateTicker() { return new LoopTicker(); }
        public Assembly[] GetAssemblies() { return AppDomain.CurrentDomain.GetAssemblies(); }
        public string GetHash(string input) { return GetMD5Hash(input); }
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create()) return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            return size == NamedSize.Micro ? 10 : size == NamedSize.Medium ? 17 : size == NamedSize.Large ? 22 : 14;
        }
        public Color GetNamedColor(string name) { return Color.Default; }
        /// <summary>
        /// Both throw in this stub, while Xamarin.Forms on Android downloads the stream and gives
        /// isolated storage.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) { throw new NotSupportedException(); }
        public IIsolatedStorageFile GetUserStoreForApplication() { throw new NotSupportedException(); }
        /// <summary>
        /// Only prints the URI, while the real platform starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) { Console.WriteLine("[uri] " + uri); }
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLoop.Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }
        public void QuitApplication() { }
        /// <summary>
        /// Gives an empty size instead of measuring the element's native view as Xamarin.Forms
        /// does.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) { return new SizeRequest(); }
    }

    /// <summary>While enabled, keeps posting one large time step, so every animation reaches its end.</summary>
    class LoopTicker : Ticker
    {
        bool _on;
        protected override void EnableTimer() { _on = true; MainLoop.Post(Tick); }
        protected override void DisableTimer() { _on = false; }
        void Tick() { if (!_on) return; SendSignals(100000); if (_on) MainLoop.Post(Tick); }
    }

    /// <summary>The shown pages: the application's main page, the modal stack above it, and each page's renderers.</summary>
    public static class Platform
    {
        static readonly Dictionary<Type, Type> exports = new Dictionary<Type, Type>();
        static readonly List<Page> modals = new List<Page>();
        static readonly HashSet<NavigationPage> hooked = new HashSet<NavigationPage>();
        public static Application App { get; private set; }
        public static IReadOnlyList<Page> ModalStack => modals;
        public static readonly Dictionary<Element, global::Android.Views.View> Renderers = new Dictionary<Element, global::Android.Views.View>();
        static Page Root => modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
        /// <summary>The page on screen: the top modal page or the main page, inside any NavigationPage.</summary>
        public static Page TopPage => Leaf(Root);

        internal static void Load(Application app)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                foreach (ExportRendererAttribute e in a.GetCustomAttributes(typeof(ExportRendererAttribute), false)) exports[e.Element] = e.Renderer;
            App = app;
            app.NavigationProxy.Inner = new ModalNavigation();
            Show(app.MainPage);
        }

        /// <summary>The back button: the shown page or its NavigationPage pops; false when nothing is left to close.</summary>
        public static bool Back() { return Root.SendBackButtonPressed(); }

        static Page Leaf(Page page) { return page is IPageContainer<Page> c && c.CurrentPage != null ? Leaf(c.CurrentPage) : page; }

        static void Show(Page page)
        {
            if (page is NavigationPage nav && hooked.Add(nav))
            {
                nav.Pushed += (s, e) => { var stack = nav.Navigation.NavigationStack; stack[stack.Count - 2].SendDisappearing(); Show(e.Page); };
                nav.Popped += (s, e) => { e.Page.SendDisappearing(); Show(nav.CurrentPage); };
            }
            var leaf = Leaf(page);
            Console.WriteLine("[page] " + (string.IsNullOrEmpty(leaf.Title) ? leaf.GetType().Name : leaf.Title));
            AddRenderers(leaf);
            page.SendAppearing();
        }

        static void AddRenderers(Element element)
        {
            Type type;
            if (!Renderers.ContainsKey(element) && exports.TryGetValue(element.GetType(), out type))
            {
                var renderer = (global::Android.Views.View)Activator.CreateInstance(type);
                Renderers[element] = renderer;
                ((IElementRenderer)renderer).SetElement((VisualElement)element);
            }
            foreach (var child in ((IElementController)element).LogicalChildren) AddRenderers(child);
        }

        class ModalNavigation : INavigation
        {
            public IReadOnlyList<Page> ModalStack => modals;
            public IReadOnlyList<Page> NavigationStack => new List<Page>();
            public Task PushModalAsync(Page modal) { return PushModalAsync(modal, true); }
            /// <summary>
            /// animated is ignored and the task is already complete on return, while Xamarin.Forms
            /// can animate the push and completes after it.
            /// </summary>
            public Task PushModalAsync(Page modal, bool animated)
            {
                Root.SendDisappearing();
                modals.Add(modal);
                Show(modal);
                return Task.CompletedTask;
            }
            public Task<Page> PopModalAsync() { return PopModalAsync(true); }
            public Task<Page> PopModalAsync(bool animated)
            {
                var page = Root;
                modals.Remove(page);
                page.SendDisappearing();
                Show(Root);
                return Task.FromResult(page);
            }
            static Exception NotGlobal() { return new InvalidOperationException("Use a NavigationPage to push and pop pages."); }
            public void InsertPageBefore(Page page, Page before) { throw NotGlobal(); }
            public Task<Page> PopAsync() { throw NotGlobal(); }
            public Task<Page> PopAsync(bool animated) { throw NotGlobal(); }
            public Task PopToRootAsync() { throw NotGlobal(); }
            public Task PopToRootAsync(bool animated) { throw NotGlobal(); }
            public Task PushAsync(Page page) { throw NotGlobal(); }
            public Task PushAsync(Page page, bool animated) { throw NotGlobal(); }
            public void RemovePage(Page page) { throw NotGlobal(); }
        }
    }

    public class FormsApplicationActivity : Activity
    {
        protected void LoadApplication(Application application) { Platform.Load(application); }
        public override void OnBackPressed() { if (!Platform.Back()) base.OnBackPressed(); }
    }

    interface IElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer() : base(Forms.Context) { }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }
        /// <summary>
        /// Only stores the control, while Xamarin.Forms also adds it as a child of the renderer's
        /// view group.
        /// </summary>
        protected void SetNativeControl(TNativeView control) { Control = control; }

        void IElementRenderer.SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }
}
