[assembly: Xamarin.Forms.ExportRenderer(typeof(DraveTo.Forms.CustomControls.CalrarelEditor), typeof(DraveTo.Droid.NativeRenderers.CalrarelEditorRenderer))]

namespace DraveTo.Droid.NativeRenderers
{
    using System.ComponentModel;
    using Android.Content;
    using Android.Widget;
    using Xamarin.Forms.Platform.Android;

    /// <summary>
    ///     The renderer of CalrarelEditor.
    /// </summary>
    public class CalrarelEditorRenderer : EditorRenderer
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="CalrarelEditorRenderer" /> class.
        /// </summary>
        /// <param name="context">
        ///     The context.
        /// </param>
        public CalrarelEditorRenderer(Context context)
            : base(context)
        {
        }

        /// <inheritdoc />
        /// <summary>
        ///     On Element Prooperty Changed
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Every change of Text, including one made from code, focuses the editor and moves the
            // caret to the end.
            if (this.Control != null && e.PropertyName == Xamarin.Forms.Editor.TextProperty.PropertyName)
            {
                this.Control.RequestFocus();
                // The caret goes after the last character, e.g. text "abc" puts it at index 3, so
                // typing continues after existing text.
                this.Control.SetSelection(this.Control.Text.Length);
            }
        }
    }
}
