// Stands in for the phone: boots the Droid assembly as Android does, then turns input lines into taps and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Com.Baidu.Mapapi.Map;
using GalveVo.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace Phone
{
    public static class Program
    {
        const int QuietMs = 300;
        static bool _booted;

        public static int Main()
        {
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            try { Run(Console.In); return 0; }
            catch (Exception e) { Console.WriteLine("[crash] " + e.GetType().Name + ": " + e.Message); Console.Error.WriteLine(e); return 1; }
        }

        /// <summary>Boots the app (once per process), then acts on each input line, reading the next only when the app is idle.</summary>
        public static void Run(TextReader input)
        {
            Boot();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Do(line.TrimStart());
                MainLoop.RunUntilIdle(QuietMs);
            }
        }

        /// <summary>The [Application] class created and OnCreate called, then the MainLauncher activity started.</summary>
        public static void Boot()
        {
            if (_booted) return;
            _booted = true;
            var types = Assembly.Load("GalveVo.Droid").GetTypes();
            // Unlike Android, which falls back to its own Application class when an app declares
            // none, First throws here when no type carries [Application]; the same happens when no
            // activity is marked MainLauncher.
            var app = (Android.App.Application)Activator.CreateInstance(types.First(t => t.IsDefined(typeof(ApplicationAttribute))), IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            app.StartActivity(new Intent(app, types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
            MainLoop.RunUntilIdle(QuietMs);
        }

        static void Do(string line)
        {
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp), raw = sp < 0 ? "" : line.Substring(sp + 1), arg = raw.Trim();
            var dialog = UserDialogs.Pending;
            switch (cmd)
            {
                case "tap": Act(arg, TapAction(arg)); break;
                case "type":
                    sp = arg.IndexOf(' ');
                    var field = sp < 0 ? arg : arg.Substring(0, sp);
                    var input = All(Platform.TopPage).OfType<InputView>().FirstOrDefault(i => i.Placeholder == field || Named(field) == i);
                    Act(field, input == null ? null : (Action)(() => input.Text = sp < 0 ? "" : arg.Substring(sp + 1)));
                    break;
                case "search":
                    var bar = All(Platform.TopPage).OfType<SearchBar>().FirstOrDefault();
                    Act("search bar", bar == null ? null : (Action)(() => { bar.Text = raw; bar.OnSearchButtonPressed(); }));
                    break;
                case "select":
                    var label = All(Platform.TopPage).FirstOrDefault(e => e is Label l && l.Text == arg && Row(e) != null);
                    Act(arg, RowAction(label));
                    if (label != null) MainLoop.Post(() => Console.WriteLine("[row] " + string.Join(" | ", Lines(Row(label)))));
                    break;
                case "marker":
                    var marker = MapShown() ? BaiduMap.Shown.Markers.FirstOrDefault(m => m.Title == arg || m.Label == arg) : null;
                    Act(arg, marker == null ? null : (Action)(() => BaiduMap.Shown.TapMarker(marker)));
                    break;
                case "window": Act("window", MapShown() && BaiduMap.Shown.Window != null ? (Action)BaiduMap.Shown.TapInfoWindow : null); break;
                case "ok":
                case "cancel":
                case "pick":
                    if (dialog == null) Console.WriteLine("[phone] no dialog");
                    else
                    {
                        var answer = cmd == "ok" ? dialog.Options[0] : cmd == "cancel" ? dialog.Dismiss : dialog.Options.FirstOrDefault(o => o == arg);
                        Act(arg, answer == null ? null : (Action)(() => dialog.Answer(answer)));
                    }
                    break;
                case "back": Act("activity", Activity.Current == null ? null : (Action)(() => Activity.Current.OnBackPressed())); break;
                case "screen": Screen(); break;
                case "": break;
                default: Console.WriteLine("[phone] unknown: " + line); break;
            }
        }

        /// <summary>Runs the action inside the main loop, or says the target is missing.</summary>
        static void Act(string target, Action action)
        {
            if (action == null) Console.WriteLine("[phone] not found: " + target);
            else MainLoop.Post(action);
        }

        /// <summary>Elements on screen in tree order: invisible subtrees skipped, list rows and table cells included.</summary>
        static IEnumerable<Element> All(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            yield return e;
            foreach (var child in Kids(e)) foreach (var d in All(child)) yield return d;
        }

        static IEnumerable<Element> Kids(Element e)
        {
            if (e is ListView lv) return lv.TemplatedItems;
            if (e is TableView tv) return tv.Root.SelectMany(s => s);
            if (e is ViewCell vc) return new[] { vc.View };
            return ((IElementController)e).LogicalChildren;
        }

        static bool Shown(Element e) => e == null || !(e is VisualElement v && !v.IsVisible) && Shown(e.Parent);

        static Element Named(string name) => All(Platform.TopPage).Select(e => NameScope.GetNameScope(e)?.FindByName(name) as Element).FirstOrDefault(f => f != null && Shown(f));

        static Cell Row(Element e) { while (e != null && !(e is Cell c && c.Parent is ListView)) e = e.Parent; return (Cell)e; }

        static Action RowAction(Element e)
        {
            var cell = e == null ? null : Row(e);
            if (cell == null) return null;
            var list = (ListView)cell.Parent;
            return () => list.NotifyRowTapped(list.TemplatedItems.IndexOf(cell), cell);
        }

        static string Text(Element e)
        {
            switch (e)
            {
                case Label l: return l.Text;
                case Button b: return b.Text;
                case TextCell c: return string.Join(" | ", new[] { c.Text, c.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                case Image i when i.Source is FileImageSource f: return (File.Exists(f.File) ? "picture " : "icon ") + f.File;
                case InputView i: return "[" + i.Placeholder + (string.IsNullOrEmpty(i.Text) ? "" : ": " + i.Text) + "]";
                default: return null;
            }
        }

        static Action TapAction(string target)
        {
            var all = All(Platform.TopPage).ToList();
            var e = all.FirstOrDefault(x => x is TextCell c ? c.Text == target || c.Detail == target : (x is Label || x is Button) && Text(x) == target)
                ?? Named(target) ?? all.FirstOrDefault(x => x.AutomationId == target);
            for (; e != null; e = e.Parent)
            {
                if (e is Button b) return ((IButtonController)b).SendClicked;
                if (Row(e) != null) return RowAction(e);
                if (e is Cell cell) return () => typeof(Cell).GetMethod("OnTapped", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cell, null);
                if (e is ImageItemView item) e = All(item).OfType<Image>().First();
                var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null) return () => tap.SendTapped((View)e);
            }
            return null;
        }

        static bool MapShown() => All(Platform.TopPage).Any(Platform.Renderers.ContainsKey);

        /// <summary>The top page's texts, a list row or a horizontal row of controls on one line; then the map's markers and location.</summary>
        static void Screen()
        {
            var page = Platform.TopPage;
            Console.WriteLine("[screen] page " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title));
            foreach (var line in Lines(page)) Console.WriteLine("[screen] " + line);
            if (!MapShown()) return;
            var map = BaiduMap.Shown;
            foreach (var m in map.Markers) Console.WriteLine("[screen] marker " + m.Label);
            if (map.WindowTexts != null) Console.WriteLine("[screen] window " + string.Join(" | ", map.WindowTexts));
            if (map.LocationData != null) Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[screen] location {0},{1}", map.LocationData.Latitude, map.LocationData.Longitude));
        }

        static List<string> Lines(Element e)
        {
            var lines = new List<string>();
            if (e is VisualElement v && !v.IsVisible) return lines;
            var text = Text(e);
            if (!string.IsNullOrEmpty(text)) lines.Add(text);
            foreach (var child in Kids(e)) lines.AddRange(Lines(child));
            // Nothing is laid out here, so a view off its place was moved by an animation (the menu panel sliding).
            if (e is View m && m.Y != 0 && lines.Count > 0) lines[0] = (m.Y > 0 ? "(moved down " : "(moved up ") + Math.Abs(m.Y) + ") " + lines[0];
            if (lines.Count > 1 && (e is Cell || e is StackLayout s && s.Orientation == StackOrientation.Horizontal)) return new List<string> { string.Join(" | ", lines) };
            return lines;
        }
    }
}
