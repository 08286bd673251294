// Stand-in for DLToolkit.Forms.Controls (FlowListView): a ListView whose rows come from FlowItemsSource through FlowColumnTemplate,
// one row per item (cell BindingContext = item; columns are not laid side by side since nothing is drawn), listed as ListView.Rows.
using System.Collections;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public enum FlowColumnExpand { None }

    public class FlowViewCell : ContentView { }

    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null,
            propertyChanged: (b, o, n) => ((FlowListView)b).ItemsSource = (IList)n);
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null,
            propertyChanged: (b, o, n) => ((FlowListView)b).ItemTemplate = (DataTemplate)n);

        public static void Init() { }

        public FlowListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy) { }

        public IList FlowItemsSource { get => (IList)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }
        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }
        public int? FlowColumnCount { get; set; }
        public double FlowColumnMinWidth { get; set; } = 50;
        public FlowColumnExpand FlowColumnExpand { get; set; }
    }
}
