// Stand-in for Xamarin.Forms.Platform.Android: ViewRenderer<TView,TNativeView> (an Android ViewGroup holding the native Control),
// ElementChangedEventArgs<T>, EditorRenderer (an EditText kept in step with the Editor's Text both ways).
using System;
using System.ComponentModel;
using Android.Content;
using Android.Widget;
using AView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    // Lets the stand-in reach the native control without knowing the renderer's type arguments.
    internal interface INativeControlHolder
    {
        AView NativeControl { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer, INativeControlHolder
        where TView : View where TNativeView : AView
    {
        protected ViewRenderer() : base(Forms.Context) { }
        protected ViewRenderer(Context context) : base(context) { }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;
        AView INativeControlHolder.NativeControl => Control;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
            if (Element != null) Element.PropertyChanged += OnElementPropertyChanged;
        }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null) AddView(control);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class EditorRenderer : ViewRenderer<Editor, EditText>
    {
        public EditorRenderer(Context context) : base(context) { }

        /// <summary>
        /// Only Text and IsEnabled are carried to the EditText here, while the Xamarin.Forms
        /// EditorRenderer also applies the Editor's text color, font and keyboard.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null)
            {
                var edit = new EditText(Context);
                edit.TextChanged += (s, a) => { if (Element != null && (Element.Text ?? "") != edit.Text) Element.Text = edit.Text; };
                SetNativeControl(edit);
            }
            Control.Text = Element.Text;
            Control.Enabled = Element.IsEnabled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control == null) return;
            if (e.PropertyName == Editor.TextProperty.PropertyName && Control.Text != (Element.Text ?? ""))
                Control.Text = Element.Text;
            else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
                Control.Enabled = Element.IsEnabled;
        }
    }
}
