// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): cells, DataTemplate(Selector), ListView (rows realized from ItemsSource), TableView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class DataTemplate
    {
        readonly Func<object> _create;

        protected DataTemplate() { }
        public DataTemplate(Type type) { _create = () => Activator.CreateInstance(type); }
        public DataTemplate(Func<object> loadTemplate) { _create = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate)); }

        public object CreateContent()
        {
            if (this is DataTemplateSelector) throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
            return _create();
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var t = OnSelectTemplate(item, container);
            if (t is DataTemplateSelector) throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return t;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);

        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Height { get; set; } = -1;

        public event EventHandler Tapped;
        public event EventHandler ForceUpdateSizeRequested;

        protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
        internal void RaiseTapped() => OnTapped();

        /// <summary>The user taps the cell (a TableView row; ListView rows go through ListView.NotifyRowTapped).</summary>
        public void SendTapped() { if (IsEnabled) OnTapped(); }

        public void ForceUpdateSize() => ForceUpdateSizeRequested?.Invoke(this, EventArgs.Empty);
    }

    public class ViewCell : Cell
    {
        View _view;
        public View View
        {
            get => _view;
            set
            {
                if (_view == value) return;
                var old = _view;
                _view = value;
                ReplaceChild(old, value);
                OnPropertyChanged();
            }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TextCell), Color.Default);
        public static readonly BindableProperty DetailColorProperty = BindableProperty.Create(nameof(DetailColor), typeof(Color), typeof(TextCell), Color.Default);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TextCell), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TextCell), null);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color DetailColor { get => (Color)GetValue(DetailColorProperty); set => SetValue(DetailColorProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        protected override void OnTapped()
        {
            base.OnTapped();
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
        }
    }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>), null,
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemTemplateChanged());

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        internal virtual void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) { }
        internal virtual void OnItemTemplateChanged() { }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex) { Group = group; Item = item; ItemIndex = itemIndex; }
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex) { SelectedItem = selectedItem; SelectedItemIndex = selectedItemIndex; }
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
            propertyChanged: (b, o, n) => ((ListView)b).RaiseItemSelected(n));
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView), null);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).Realize());
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView), null,
            propertyChanged: (b, o, n) => ((ListView)b).Realize());

        readonly List<Cell> _cells = new List<Cell>();
        readonly List<object> _items = new List<object>();
        int _previousRow = -1;

        public ListView() { }
        /// <summary>
        /// The strategy is only stored. Every item gets its own cell whatever the value, so no cell
        /// is ever reused for another item with its BindingContext swapped. In Xamarin.Forms,
        /// RecycleElement does reuse cells that way.
        /// </summary>
        public ListView(ListViewCachingStrategy strategy) { CachingStrategy = strategy; }

        public ListViewCachingStrategy CachingStrategy { get; }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public BindingBase GroupShortNameBinding { get; set; }

        /// <summary>The realized rows, one cell per item of ItemsSource, BindingContext = item.</summary>
        public IReadOnlyList<Cell> Rows => _cells;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        internal override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged o) o.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged n) n.CollectionChanged += OnCollectionChanged;
            Realize();
        }

        internal override void OnItemTemplateChanged() => Realize();

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (StandInHost.IsInvokeRequired) { Device.BeginInvokeOnMainThread(Realize); return; }
            int header = Header is View ? 1 : 0;
            // Only an Add or a Remove whose indexes fall inside the current rows is applied cell
            // by cell. Any other change, Replace and Move included, goes to Realize, which
            // rebuilds every row with new cell objects. Xamarin.Forms instead updates just the
            // affected rows.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0 && e.NewStartingIndex <= _items.Count)
            {
                int i = e.NewStartingIndex;
                foreach (var item in e.NewItems)
                {
                    var cell = CreateCell(item);
                    _items.Insert(i, item);
                    _cells.Insert(i, cell);
                    AddLogicalChild(cell, header + i);
                    i++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldStartingIndex >= 0 && e.OldStartingIndex + e.OldItems.Count <= _items.Count)
            {
                for (int n = 0; n < e.OldItems.Count; n++)
                {
                    var cell = _cells[e.OldStartingIndex];
                    _items.RemoveAt(e.OldStartingIndex);
                    _cells.RemoveAt(e.OldStartingIndex);
                    RemoveLogicalChild(cell);
                }
            }
            else Realize();
        }

        Cell CreateCell(object item)
        {
            var template = ItemTemplate;
            if (template is DataTemplateSelector sel) template = sel.SelectTemplate(item, this);
            var content = template?.CreateContent();
            var cell = content as Cell;
            if (cell == null && content is View v) cell = new ViewCell { View = v };
            if (cell == null) cell = new TextCell { Text = item?.ToString() };
            cell.BindingContext = item;
            return cell;
        }

        // Rebuilds every row from ItemsSource through ItemTemplate (nothing is virtualized).
        void Realize()
        {
            ClearLogicalChildren();
            _cells.Clear();
            _items.Clear();
            if (Header is View h) AddLogicalChild(h);
            if (ItemsSource != null)
                foreach (var item in ItemsSource.Cast<object>().ToList())
                {
                    var cell = CreateCell(item);
                    _items.Add(item);
                    _cells.Add(cell);
                    AddLogicalChild(cell);
                }
            if (Footer is View f) AddLogicalChild(f);
            _previousRow = -1;
        }

        void RaiseItemSelected(object item) => ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, item == null ? -1 : _items.IndexOf(item)));

        /// <summary>The user taps row <paramref name="index"/>: SelectedItem is set (ItemSelected), the cell's Tapped, then ItemTapped — as Xamarin.Forms.</summary>
        public void NotifyRowTapped(int index, Cell cell = null)
        {
            if (index < 0 || index >= _cells.Count) throw new ArgumentOutOfRangeException(nameof(index));
            cell = cell ?? _cells[index];
            var item = cell.BindingContext;
            bool changed = _previousRow != index;
            _previousRow = index;
            if (changed && Equals(SelectedItem, item)) RaiseItemSelected(item);
            else SelectedItem = item;
            cell.RaiseTapped();
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }

        /// <summary>The user pulls to refresh (when IsPullToRefreshEnabled): IsRefreshing becomes true (bindings kept), RefreshCommand runs.</summary>
        public void BeginRefresh()
        {
            var cmd = RefreshCommand;
            if (cmd != null && !cmd.CanExecute(null)) return;
            SetValueFromRenderer(IsRefreshingProperty, true);
            cmd?.Execute(null);
        }
    }

    public abstract class TableSectionBase : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(TableSectionBase), null);
        protected TableSectionBase() { }
        protected TableSectionBase(string title) { Title = title; }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    }

    public abstract class TableSectionBase<T> : TableSectionBase, IList<T>, INotifyCollectionChanged where T : BindableObject
    {
        readonly ObservableCollection<T> _children = new ObservableCollection<T>();

        protected TableSectionBase() { _children.CollectionChanged += OnChildrenChanged; }
        protected TableSectionBase(string title) : base(title) { _children.CollectionChanged += OnChildrenChanged; }

        void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && BindingContext != null) foreach (T c in e.NewItems) SetInheritedBindingContext(c, BindingContext);
            CollectionChanged?.Invoke(this, e);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var c in _children) SetInheritedBindingContext(c, BindingContext);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public T this[int index] { get => _children[index]; set => _children[index] = value; }
        public int Count => _children.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => _children.Add(item);
        public void Clear() => _children.Clear();
        public bool Contains(T item) => _children.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => _children.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => _children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int IndexOf(T item) => _children.IndexOf(item);
        public void Insert(int index, T item) => _children.Insert(index, item);
        public bool Remove(T item) => _children.Remove(item);
        public void RemoveAt(int index) => _children.RemoveAt(index);
    }

    public sealed class TableSection : TableSectionBase<Cell>
    {
        public TableSection(string title) : base(title) { }
    }

    public sealed class TableRoot : TableSectionBase<TableSection> { }

    public class TableView : View
    {
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(TableView), -1);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(TableView), false);

        TableRoot _root;

        public TableView() { Root = new TableRoot(); }

        public TableIntent Intent { get; set; } = TableIntent.Data;
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }

        public TableRoot Root
        {
            get => _root;
            set
            {
                if (_root != null) { _root.CollectionChanged -= OnRootChanged; foreach (var s in _root) s.CollectionChanged -= OnSectionChanged; }
                _root = value;
                if (_root != null) { _root.CollectionChanged += OnRootChanged; foreach (var s in _root) s.CollectionChanged += OnSectionChanged; }
                if (_root != null) SetInheritedBindingContext(_root, BindingContext);
                Resync();
            }
        }

        protected override void OnBindingContextChanged()
        {
            if (_root != null) SetInheritedBindingContext(_root, BindingContext);
            base.OnBindingContextChanged();
        }

        void OnRootChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null) foreach (TableSection s in e.OldItems) s.CollectionChanged -= OnSectionChanged;
            if (e.NewItems != null) foreach (TableSection s in e.NewItems) s.CollectionChanged += OnSectionChanged;
            Resync();
        }

        void OnSectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Resync();

        // Cells are the table's logical children (parent = table, BindingContext inherited from it), section by section.
        void Resync()
        {
            var cells = _root?.SelectMany(s => s).ToList() ?? new List<Cell>();
            foreach (var old in LogicalChildren.Where(c => !cells.Contains(c)).ToList()) RemoveLogicalChild(old);
            foreach (var c in cells) if (!LogicalChildren.Contains(c)) AddLogicalChild(c);
        }
    }
}
