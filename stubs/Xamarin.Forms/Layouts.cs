// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Layout, Layout<T>, ContentView, Frame, ScrollView, StackLayout, Grid, AbsoluteLayout.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }

    // Children list of a layout: keeps parent and logical children in step.
    public class ElementCollection<T> : ObservableCollection<T> where T : Element
    {
        readonly Element _owner;
        internal ElementCollection(Element owner) { _owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            _owner.AddLogicalChild(item, index);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            _owner.RemoveLogicalChild(item);
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            _owner.RemoveLogicalChild(old);
            _owner.AddLogicalChild(item, index);
        }

        protected override void ClearItems()
        {
            var old = new List<T>(this);
            base.ClearItems();
            foreach (var o in old) _owner.RemoveLogicalChild(o);
        }
    }

    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout() { Children = CreateChildren(); }
        internal virtual IList<T> CreateChildren() => new ElementCollection<T>(this);
        public IList<T> Children { get; }
    }

    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceChild((Element)o, (Element)n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty OutlineColorProperty = BorderColorProperty;
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1.0f);

        public Frame() { Padding = new Thickness(20); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        [Obsolete("OutlineColor is obsolete as of version 3.0.0. Please use BorderColor instead.")]
        public Color OutlineColor { get => BorderColor; set => BorderColor = value; }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceChild((Element)o, (Element)n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public sealed class RowDefinition : BindableObject
    {
        public RowDefinition() { Height = GridLength.Star; }
        /// <summary>
        /// A plain property here, so changing Height raises no change notification, unlike
        /// Xamarin.Forms, where Height is bindable and a change raises SizeChanged so the grid can
        /// update.
        /// </summary>
        public GridLength Height { get; set; }
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public ColumnDefinition() { Width = GridLength.Star; }
        /// <summary>
        /// A plain property here, so changing Width raises no change notification, unlike
        /// Xamarin.Forms, where Width is bindable and a change raises SizeChanged.
        /// </summary>
        public GridLength Width { get; set; }
    }

    public sealed class RowDefinitionCollection : ObservableCollection<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : ObservableCollection<ColumnDefinition> { }

    public interface IGridList<T> : IList<T> where T : View
    {
        void Add(View view, int left, int top);
        void Add(View view, int left, int right, int top, int bottom);
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);

        sealed class GridChildren : ElementCollection<View>, IGridList<View>
        {
            public GridChildren(Grid owner) : base(owner) { }

            public void Add(View view, int left, int top) => Add(view, left, left + 1, top, top + 1);

            public void Add(View view, int left, int right, int top, int bottom)
            {
                // Every range error names view here, unlike Xamarin.Forms, which names the
                // argument that is out of range: left, top, right or bottom. A null view fails at
                // SetColumn rather than with the ArgumentNullException the library throws.
                if (left < 0 || top < 0 || right <= left || bottom <= top) throw new ArgumentOutOfRangeException(nameof(view));
                SetColumn(view, left);
                SetRow(view, top);
                SetColumnSpan(view, right - left);
                SetRowSpan(view, bottom - top);
                Add(view);
            }
        }

        internal override IList<View> CreateChildren() => new GridChildren(this);
        public new IGridList<View> Children => (IGridList<View>)base.Children;
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }

        public static int GetRow(BindableObject b) => (int)b.GetValue(RowProperty);
        public static int GetColumn(BindableObject b) => (int)b.GetValue(ColumnProperty);
        public static int GetRowSpan(BindableObject b) => (int)b.GetValue(RowSpanProperty);
        public static int GetColumnSpan(BindableObject b) => (int)b.GetValue(ColumnSpanProperty);
        public static void SetRow(BindableObject b, int value) => b.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject b, int value) => b.SetValue(ColumnProperty, value);
        public static void SetRowSpan(BindableObject b, int value) => b.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(BindableObject b, int value) => b.SetValue(ColumnSpanProperty, value);
    }

    [Flags]
    public enum AbsoluteLayoutFlags
    {
        None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8,
        PositionProportional = 3, SizeProportional = 12, All = -1
    }

    public interface IAbsoluteList<T> : IList<T> where T : View
    {
        void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None);
    }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, AutoSize, AutoSize));

        public static double AutoSize => -1;

        sealed class AbsoluteChildren : ElementCollection<View>, IAbsoluteList<View>
        {
            public AbsoluteChildren(AbsoluteLayout owner) : base(owner) { }

            public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
            {
                SetLayoutBounds(view, bounds);
                SetLayoutFlags(view, flags);
                Add(view);
            }
        }

        internal override IList<View> CreateChildren() => new AbsoluteChildren(this);
        public new IAbsoluteList<View> Children => (IAbsoluteList<View>)base.Children;

        public static Rectangle GetLayoutBounds(BindableObject b) => (Rectangle)b.GetValue(LayoutBoundsProperty);
        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject b) => (AbsoluteLayoutFlags)b.GetValue(LayoutFlagsProperty);
        public static void SetLayoutBounds(BindableObject b, Rectangle bounds) => b.SetValue(LayoutBoundsProperty, bounds);
        public static void SetLayoutFlags(BindableObject b, AbsoluteLayoutFlags flags) => b.SetValue(LayoutFlagsProperty, flags);
    }
}
