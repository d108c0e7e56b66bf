// Stand-in for Mono.Android's base types (Java.Lang.Object, Context, View, Bundle, Point):
// plain .NET objects that hold what GalveVo.Droid and the Baidu stand-in use.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer, TransferLocalRef, TransferGlobalRef }
}

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        /// <summary>
        /// Dispose releases nothing here; Mono.Android's frees the object's reference to its Java
        /// peer.
        /// </summary>
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }
}

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        protected Context() { }
        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        public View(Content.Context context) { Context = context; }
        public Content.Context Context { get; }
    }
}

namespace Android.Views
{
    /// <summary>A view holding child views, as an inflated layout.</summary>
    public class ViewGroup : View
    {
        public ViewGroup(Content.Context context) : base(context) { }
        public System.Collections.Generic.List<View> Children { get; } = new System.Collections.Generic.List<View>();
    }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public TextView(Content.Context context) : base(context) { }
        public string Text { get; set; }
        /// <summary>
        /// These setters keep nothing, so padding, background and text colour set on a TextView
        /// cannot be read back; Android applies them to the view.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
        public void SetBackgroundResource(int resid) { }
        public void SetTextColor(Graphics.Color color) { }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public int Argb;
        public Color(int argb) { Argb = argb; }
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color DarkBlue => new Color(unchecked((int)0xFF00008B));
    }

    public class Point : Java.Lang.Object
    {
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
        public int X;
        public int Y;
    }
}

namespace Android.OS
{
    public interface IBinder { }
    public class Binder : Java.Lang.Object, IBinder { }

    /// <summary>Key/value extras, as a marker's or an activity's bundle.</summary>
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public void PutString(string key, string value) { _values[key] = value; }
        public void PutDouble(string key, double value) { _values[key] = value; }
        public void PutInt(string key, int value) { _values[key] = value; }
        public bool ContainsKey(string key) { return _values.ContainsKey(key); }
        public object Get(string key) { object v; return _values.TryGetValue(key, out v) ? v : null; }
        public string GetString(string key) { return Get(key) as string; }
        public int GetInt(string key) { var v = Get(key); return v is int ? (int)v : 0; }
        public double GetDouble(string key) { var v = Get(key); return v is double ? (double)v : 0; }
    }
}
