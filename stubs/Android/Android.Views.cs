// Stand-in for Mono.Android: Android.Views (View, ViewGroup) and Android.Views.InputMethods.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterHorizontal = 1, CenterVertical = 16, Center = 17, Start = 8388611, End = 8388613 }

    public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 0x1000000, OutsideOverlay = 0x2000000, OutsideInset = 0x3000000 }

    public class View
    {
        public const int NoId = -1;
        static int nextGeneratedId = 1;

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public Resources Resources => StandInHost.Resources;
        public int Id { get; set; } = NoId;
        public bool Enabled { get; set; } = true;
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public ViewGroup Parent { get; internal set; }
        /// <summary>
        /// No layout pass runs, so Width and Height stay 0 unless they are set from inside this
        /// assembly.
        /// </summary>
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public int MinimumHeight { get; private set; }
        public int BackgroundResource { get; private set; }
        public bool IsFocused { get; private set; }
        public (int Left, int Top, int Right, int Bottom) Padding { get; private set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public static int GenerateViewId() => nextGeneratedId++;

        public void SetPadding(int left, int top, int right, int bottom) => Padding = (left, top, right, bottom);
        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
        public void RefreshDrawableState() { }
        public bool RequestFocus()
        {
            if (Visibility != ViewStates.Visible || !Enabled) return false;
            // Focus is never taken from another view, so several views can report IsFocused at
            // once, and focusability is not checked; Android moves focus and refuses views that
            // are not focusable.
            IsFocused = true;
            return true;
        }

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;
        internal virtual View FindViewTraversal(int id) => id != NoId && Id == id ? this : null;

        // A tap: what Android's performClick does (subclasses toggle first), then the Click listeners.
        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public bool PerformLongClick()
        {
            var args = new LongClickEventArgs(true);
            LongClick?.Invoke(this, args);
            return LongClick != null && args.Handled;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public class LayoutParams
        {
            public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
        }

        public int ChildCount => children.Count;
        public void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            // This throws InvalidOperationException; Android throws IllegalStateException with the
            // same message, so a catch for one misses the other.
            if (child.Parent != null) throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (index < 0) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
        }
        public void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
        public void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);

        internal override View FindViewTraversal(int id)
        {
            var self = base.FindViewTraversal(id);
            if (self != null) return self;
            foreach (var c in children)
            {
                var found = c.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }
}
