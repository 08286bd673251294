// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Page, ContentPage, TabbedPage, NavigationPage, MenuItem/ToolbarItem, alerts and action sheets.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);
        public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(FileImageSource), typeof(Page), null);
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));

        bool _appeared;

        public Page()
        {
            var items = new ObservableCollection<ToolbarItem>();
            items.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null) foreach (ToolbarItem t in e.NewItems) t.Parent = this;
                if (e.OldItems != null) foreach (ToolbarItem t in e.OldItems) if (t.Parent == this) t.Parent = null;
            };
            ToolbarItems = items;
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        [Obsolete("Icon is obsolete as of 4.0.0. Please use IconImageSource instead.")]
        public FileImageSource Icon { get => (FileImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public IList<ToolbarItem> ToolbarItems { get; }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }

        public void SendAppearing()
        {
            if (_appeared) return;
            _appeared = true;
            // Only the override runs here. Unlike Xamarin.Forms, no Appearing event is raised and
            // the call is not passed on to a container's current page. Instead,
            // Application.UpdateShown calls this for each newly shown page of the chain.
            OnAppearing();
        }

        public void SendDisappearing()
        {
            if (!_appeared) return;
            _appeared = false;
            // Likewise, no Disappearing event is raised and nothing is passed on to a current
            // child page.
            OnDisappearing();
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var t in ToolbarItems) SetInheritedBindingContext(t, BindingContext);
            base.OnBindingContextChanged();
        }

        /// <summary>The Android back button reaches this page; returns true if it was handled (XF's rules: a modal page pops itself).</summary>
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        protected virtual bool OnBackButtonPressed()
        {
            if (!(Parent is Application app) || this == app.MainPage) return false;
            Navigation.PopModalAsync();
            return true;
        }

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (string.IsNullOrEmpty(cancel)) throw new ArgumentNullException(nameof(cancel));
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var buttons = new List<string>();
            if (accept != null) buttons.Add(accept);
            if (cancel != null) buttons.Add(cancel);
            StandInHost.OpenDialog(new StandInHost.Dialog
            {
                Title = title, Message = message, Buttons = buttons, Page = this,
                Answer = b => tcs.TrySetResult(accept != null && b == accept)
            });
            return tcs.Task;
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            var all = new List<string>();
            if (destruction != null) all.Add(destruction);
            if (buttons != null) all.AddRange(buttons.Where(b => b != null));
            if (cancel != null) all.Add(cancel);
            StandInHost.OpenDialog(new StandInHost.Dialog
            {
                IsActionSheet = true, Title = title, Buttons = all, Page = this,
                Answer = b => tcs.TrySetResult(b)
            });
            return tcs.Task;
        }
    }

    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null,
            propertyChanged: (b, o, n) => ((Element)b).ReplaceChild((Element)o, (Element)n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public abstract class MultiPage<T> : Page where T : Page
    {
        T _current;

        protected MultiPage()
        {
            var children = new ElementCollection<T>(this);
            children.CollectionChanged += (s, e) =>
            {
                if (_current == null || !children.Contains(_current)) CurrentPage = children.FirstOrDefault();
            };
            Children = children;
        }

        public IList<T> Children { get; }

        public T CurrentPage
        {
            get => _current;
            set
            {
                if (_current == value) return;
                _current = value;
                OnPropertyChanged();
                Application.ScheduleShownUpdate();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            return base.OnBackButtonPressed();
        }
    }

    public class TabbedPage : MultiPage<Page> { }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(Page), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);

        readonly List<Page> _stack = new List<Page>();

        public NavigationPage() { }
        public NavigationPage(Page root) { PushPage(root); }

        public Page CurrentPage => _stack.LastOrDefault();
        public Page RootPage => _stack.FirstOrDefault();
        internal IReadOnlyList<Page> Stack => _stack;

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
        public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);

        void PushPage(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            _stack.Add(page);
            AddLogicalChild(page);
            OnPropertyChanged(nameof(CurrentPage));
        }

        void RemovePageInternal(Page page)
        {
            _stack.Remove(page);
            RemoveLogicalChild(page);
            OnPropertyChanged(nameof(CurrentPage));
        }

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated)
        {
            if (_stack.Contains(page)) return Task.CompletedTask;
            // The animated flag is ignored and no Pushed event is raised, unlike Xamarin.Forms.
            // The page joins the stack at once, and pages appear only when the queued shown update
            // runs.
            PushPage(page);
            Application.ScheduleShownUpdate();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated)
        {
            if (_stack.Count <= 1) return Task.FromResult<Page>(null);
            var page = _stack[_stack.Count - 1];
            // No Popped event is raised here, unlike Xamarin.Forms, and animated is ignored.
            RemovePageInternal(page);
            Application.ScheduleShownUpdate();
            return Task.FromResult(page);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated)
        {
            while (_stack.Count > 1) RemovePageInternal(_stack[_stack.Count - 1]);
            // No PoppedToRoot event is raised, unlike Xamarin.Forms, and animated is ignored.
            Application.ScheduleShownUpdate();
            return Task.CompletedTask;
        }

        internal void RemovePage(Page page)
        {
            if (page == CurrentPage && page == RootPage)
                throw new InvalidOperationException("Cannot remove root page when it is also the currently displayed page.");
            if (page == CurrentPage) { PopAsync(); return; }
            if (!_stack.Contains(page)) throw new ArgumentException("Page to remove must be contained on this Navigation Page");
            RemovePageInternal(page);
        }

        internal void InsertPageBefore(Page page, Page before)
        {
            int i = _stack.IndexOf(before);
            if (i < 0) throw new ArgumentException("before must be a child of the NavigationPage", nameof(before));
            if (_stack.Contains(page)) throw new ArgumentException("Cannot insert page which is already in the navigation stack");
            _stack.Insert(i, page);
            AddLogicalChild(page, i);
        }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage != null && CurrentPage.SendBackButtonPressed()) return true;
            if (_stack.Count > 1) { PopAsync(); return true; }
            return base.OnBackButtonPressed();
        }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(MenuItem), null);
        public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(FileImageSource), typeof(MenuItem), null);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MenuItem), true);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        [Obsolete("Icon is obsolete as of 4.0.0. Please use IconImageSource instead.")]
        public FileImageSource Icon { get => (FileImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

        public event EventHandler Clicked;

        /// <summary>The user taps the item: runs the command (if it can execute) and raises Clicked, as Xamarin.Forms' MenuItem.Activate.</summary>
        public void Activate()
        {
            if (!IsEnabled) return;
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItem() { }

        public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
        {
            if (activated == null) throw new ArgumentNullException(nameof(activated));
            Text = name;
            SetValue(IconProperty, string.IsNullOrEmpty(icon) ? null : (FileImageSource)icon);
            Clicked += (s, e) => activated();
            Order = order;
            Priority = priority;
        }

        [Obsolete("Name is obsolete as of version 1.3.0. Please use Text instead.")]
        public string Name { get => Text; set => Text = value; }
        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }
    }
}
