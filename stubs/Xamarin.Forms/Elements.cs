// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Element (parent, logical children, BindingContext inheritance), VisualElement, View, gestures, animations.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) { Element = element; }
        public Element Element { get; }
    }

    public interface IElementController
    {
        void SetValueFromRenderer(BindableProperty property, object value);
    }

    public abstract class Element : BindableObject, IElementController
    {
        Element _parent;
        readonly List<Element> _logicalChildren = new List<Element>();

        // Raised on the element and every ancestor (up to the Application) for each element entering or leaving the tree below it.
        public event EventHandler<ElementEventArgs> DescendantAdded;
        public event EventHandler<ElementEventArgs> DescendantRemoved;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value) return;
                _parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                OnPropertyChanged();
            }
        }

        /// <summary>The element's logical children in order (content, layout children, list rows, cells...).</summary>
        public IReadOnlyList<Element> LogicalChildren => _logicalChildren;

        // What a renderer (or the Device program) sets as the user's input: keeps OneWay bindings, writes TwoWay ones back.
        void IElementController.SetValueFromRenderer(BindableProperty property, object value) => SetValueFromRenderer(property, value);

        internal void AddLogicalChild(Element child, int index = -1)
        {
            if (child == null) return;
            if (index < 0 || index > _logicalChildren.Count) _logicalChildren.Add(child);
            else _logicalChildren.Insert(index, child);
            OnChildAdded(child);
        }

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null || !_logicalChildren.Remove(child)) return;
            OnChildRemoved(child);
        }

        internal void ClearLogicalChildren()
        {
            foreach (var c in _logicalChildren.ToList()) RemoveLogicalChild(c);
        }

        void OnChildAdded(Element child)
        {
            child.Parent = this;
            RaiseDescendantAdded(child);
            foreach (var d in child.Descendants()) RaiseDescendantAdded(d);
        }

        void OnChildRemoved(Element child)
        {
            if (child.Parent == this) child.Parent = null;
            RaiseDescendantRemoved(child);
            foreach (var d in child.Descendants()) RaiseDescendantRemoved(d);
        }

        void RaiseDescendantAdded(Element e)
        {
            for (var p = this; p != null; p = p.Parent) p.DescendantAdded?.Invoke(p, new ElementEventArgs(e));
        }

        void RaiseDescendantRemoved(Element e)
        {
            for (var p = this; p != null; p = p.Parent) p.DescendantRemoved?.Invoke(p, new ElementEventArgs(e));
        }

        public IEnumerable<Element> Descendants()
        {
            foreach (var c in _logicalChildren)
            {
                yield return c;
                foreach (var d in c.Descendants()) yield return d;
            }
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var c in _logicalChildren.ToList()) SetInheritedBindingContext(c, BindingContext);
            base.OnBindingContextChanged();
        }

        // Replaces one single-child slot (Content, View...) keeping the logical children list in step.
        internal void ReplaceChild(Element oldChild, Element newChild)
        {
            int i = oldChild == null ? -1 : _logicalChildren.IndexOf(oldChild);
            if (oldChild != null) RemoveLogicalChild(oldChild);
            if (newChild != null) AddLogicalChild(newChild, i);
        }
    }

    public abstract class NavigableElement : Element
    {
        public INavigation Navigation => new NavigationImpl(this);
    }

    public class VisualElement : NavigableElement
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        /// <summary>
        /// There is no coercion here, so Opacity keeps any value set, such as 1.5 or -1, unlike
        /// Xamarin.Forms, which clamps it into 0..1.
        /// </summary>
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public IList<Behavior> Behaviors => _behaviors ?? (_behaviors = new BehaviorList(this));
        BehaviorList _behaviors;

        sealed class BehaviorList : Collection<Behavior>
        {
            readonly VisualElement _owner;
            public BehaviorList(VisualElement owner) { _owner = owner; }
            protected override void InsertItem(int index, Behavior item) { base.InsertItem(index, item); item.AttachTo(_owner); }
            protected override void RemoveItem(int index) { var b = this[index]; base.RemoveItem(index); b.DetachFrom(_owner); }
            protected override void SetItem(int index, Behavior item) { RemoveItem(index); InsertItem(index, item); }
            protected override void ClearItems() { foreach (var b in this) b.DetachFrom(_owner); base.ClearItems(); }
        }

        public Rectangle Bounds { get; private set; } = new Rectangle(0, 0, -1, -1);
        public double X => Bounds.X;
        public double Y => Bounds.Y;
        public double Width => Bounds.Width;
        public double Height => Bounds.Height;

        // Asks for the keyboard focus; nothing to move here.
        public bool Focus() => IsVisible && IsEnabled;

        /// <summary>
        /// Only this element's Bounds change: no children are laid out and no SizeChanged or
        /// property-change event is raised. In Xamarin.Forms, setting bounds notifies X, Y, Width
        /// and Height and a layout arranges its children.
        /// </summary>
        public void Layout(Rectangle bounds) => Bounds = bounds;

        // Nothing is drawn: the requested size, or 0.
        public virtual SizeRequest Measure(double widthConstraint, double heightConstraint, MeasureFlags flags = MeasureFlags.None)
        {
            var s = new Size(Math.Max(0, WidthRequest), Math.Max(0, HeightRequest));
            return new SizeRequest(s, s);
        }
    }

    public abstract class Behavior : BindableObject
    {
        internal void AttachTo(BindableObject bindable) => OnAttachedTo(bindable);
        internal void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected override void OnAttachedTo(BindableObject bindable) { base.OnAttachedTo(bindable); OnAttachedTo((T)bindable); }
        protected override void OnDetachingFrom(BindableObject bindable) { OnDetachingFrom((T)bindable); base.OnDetachingFrom(bindable); }
        protected virtual void OnAttachedTo(T bindable) { }
        protected virtual void OnDetachingFrom(T bindable) { }
    }

    public enum MeasureFlags { None, IncludeMargins }

    public struct SizeRequest
    {
        public SizeRequest(Size request, Size minimum) { Request = request; Minimum = minimum; }
        public SizeRequest(Size request) : this(request, request) { }
        public Size Request { get; set; }
        public Size Minimum { get; set; }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        public View()
        {
            var g = new ObservableCollection<IGestureRecognizer>();
            g.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (var r in e.NewItems.OfType<Element>()) r.Parent = this;
                if (e.OldItems != null) foreach (var r in e.OldItems.OfType<Element>()) r.Parent = null;
            };
            GestureRecognizers = g;
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var r in GestureRecognizers.OfType<Element>()) SetInheritedBindingContext(r, BindingContext);
            base.OnBindingContextChanged();
        }

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
    }

    public interface IGestureRecognizer { }

    public class GestureRecognizer : Element, IGestureRecognizer { }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter) { Parameter = parameter; }
        public object Parameter { get; }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer), null);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public event EventHandler Tapped;

        /// <summary>The user taps the view this recognizer is on: runs the command (if it can execute) and raises Tapped.</summary>
        public void SendTapped(View sender)
        {
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    /// <summary>
    /// Carries no curve and has none of the library's static easings such as Easing.Linear, unlike
    /// Xamarin.Forms, where an Easing wraps an easing function.
    /// </summary>
    public class Easing { }

    // Animations finish at once (nothing is drawn) and report that they ran to the end.
    public static class ViewExtensions
    {
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            view.Opacity = opacity;
            return Task.FromResult(false);
        }
    }
}
