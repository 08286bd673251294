/*
 * Shared page pieces: a padded section, an in-page title, a wrapping label, a horizontal gallery
 * and an Editor length cap. The gallery rebuilds every child view from ItemsSource and
 * ItemTemplate when the source is replaced or an observable source changes. The cap trims the text
 * on each TextChanged while it is attached.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    // A page section holding one content view.
    public class CalrarelSection : ContentView
    {
        /// <summary>
        /// Each flag, when true, makes the section fill and expand along that axis, and false keeps
        /// the default options. The int padding becomes a uniform Thickness, so 8 gives 8 on all
        /// four sides.
        /// </summary>
        public CalrarelSection(bool horizontalOptions = false, View content = null, int padding = 0, bool verticalOptions = false)
        {
            Content = content;
            Padding = padding;
            if (horizontalOptions)
                HorizontalOptions = LayoutOptions.FillAndExpand;
            if (verticalOptions)
                VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }

    public class CalrarelGrid : Grid
    {
    }

    // Page title shown inside the page (Windows phone has no navigation bar title).
    public class calrarelWindowTitle : Label
    {
        public calrarelWindowTitle(string title)
        {
            Text = title;
            FontAttributes = FontAttributes.Bold;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
        }
    }

    public class LableSection : Label
    {
        public LableSection()
        {
            LineBreakMode = LineBreakMode.WordWrap;
        }
    }

    // Horizontal strip of views, one per item of ItemsSource, made from ItemTemplate with the item as BindingContext.
    public class ImageGallery : ScrollView
    {
        /// <summary>
        /// Old and new values are cast to INotifyCollectionChanged, so a plain list is drawn once
        /// and its later edits are not followed.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ImageGallery), null,
            propertyChanged: (b, o, n) => ((ImageGallery)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));

        readonly StackLayout _items = new StackLayout { Orientation = StackOrientation.Horizontal };

        public ImageGallery()
        {
            Content = _items;
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        /// <summary>
        /// Plain property: setting it does not rebuild the strip, so it has to be set before
        /// ItemsSource.
        /// </summary>
        public DataTemplate ItemTemplate { get; set; }

        void OnItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null) oldItems.CollectionChanged -= OnCollectionChanged;
            if (newItems != null) newItems.CollectionChanged += OnCollectionChanged;
            Realize();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Realize();

        void Realize()
        {
            // Clears and recreates every view on any change; clearing first also leaves the strip
            // empty when the source or template is null.
            _items.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null) return;
            foreach (var item in ItemsSource)
            {
                // Template content that is not a View, such as a cell, is skipped.
                if (ItemTemplate.CreateContent() is View view)
                {
                    view.BindingContext = item;
                    _items.Children.Add(view);
                }
            }
        }
    }

    // Keeps an Editor's text within a maximum length.
    public class MaxLengthEditorValidator : Behavior<Editor>
    {
        readonly int _maxLength;

        public MaxLengthEditorValidator(int maxLength)
        {
            _maxLength = maxLength;
        }

        protected override void OnAttachedTo(Editor bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Editor bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text raises TextChanged again, but the cut text fits, so it stops there: a
            // limit of 5 turns pasted "abcdefg" into "abcde".
            if (e.NewTextValue != null && e.NewTextValue.Length > _maxLength)
                ((Editor)sender).Text = e.NewTextValue.Substring(0, _maxLength);
        }
    }
}
