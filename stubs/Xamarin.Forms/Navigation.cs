// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Application (MainPage, global modal stack, which pages are shown), INavigation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    // Navigation seen from an element: the nearest NavigationPage up the parents holds the stack; modals belong to the application.
    internal sealed class NavigationImpl : INavigation
    {
        readonly Element _owner;
        public NavigationImpl(Element owner) { _owner = owner; }

        NavigationPage Nav
        {
            get
            {
                for (var e = _owner; e != null; e = e.Parent)
                    if (e is NavigationPage np) return np;
                return null;
            }
        }

        NavigationPage Require(string what)
            => Nav ?? throw new InvalidOperationException($"{what} is not supported globally on Android, please use a NavigationPage.");

        static Application App => Application.Current ?? throw new InvalidOperationException("No Application.Current.");

        public IReadOnlyList<Page> ModalStack => Application.Current?.Modals.ToList() ?? new List<Page>();
        public IReadOnlyList<Page> NavigationStack => Nav?.Stack.ToList() ?? new List<Page>();

        public void InsertPageBefore(Page page, Page before) => Require("InsertPageBefore").InsertPageBefore(page, before);
        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => Require("PopAsync").PopAsync(animated);
        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated) => Task.FromResult(App.PopModal());
        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated) => Require("PopToRootAsync").PopToRootAsync(animated);
        public Task PushAsync(Page page) => PushAsync(page, true);
        public Task PushAsync(Page page, bool animated) => Require("PushAsync").PushAsync(page, animated);
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        /// <summary>
        /// The animated flag is ignored and the returned task is already complete. Xamarin.Forms
        /// animates the push when the flag is true.
        /// </summary>
        public Task PushModalAsync(Page page, bool animated) { App.PushModal(page); return Task.CompletedTask; }
        public void RemovePage(Page page) => Require("RemovePage").RemovePage(page);
    }

    public class Application : Element
    {
        static Application _current;
        Page _mainPage;
        readonly List<Page> _modals = new List<Page>();
        static List<Page> _notified = new List<Page>();
        static bool _updatePending;

        public Application() { Current = this; }

        public static Application Current
        {
            get => _current;
            set { _current = value; ScheduleShownUpdate(); }
        }

        public Page MainPage
        {
            get => _mainPage;
            set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));
                if (_mainPage == value) return;
                // As on Android, a new main page replaces everything on screen, modal pages included.
                foreach (var m in _modals) RemoveLogicalChild(m);
                _modals.Clear();
                ReplaceChild(_mainPage, value);
                _mainPage = value;
                OnPropertyChanged();
                ScheduleShownUpdate();
            }
        }

        internal IReadOnlyList<Page> Modals => _modals;

        internal void PushModal(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            // No ModalPushing or ModalPushed event is raised here, unlike Xamarin.Forms'
            // Application.
            _modals.Add(page);
            AddLogicalChild(page);
            ScheduleShownUpdate();
        }

        internal Page PopModal()
        {
            if (_modals.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            // No ModalPopping or ModalPopped event is raised, so a pop can't be cancelled the way
            // ModalPopping allows in Xamarin.Forms.
            var page = _modals[_modals.Count - 1];
            _modals.RemoveAt(_modals.Count - 1);
            RemoveLogicalChild(page);
            ScheduleShownUpdate();
            return page;
        }

        // The pages on screen, outermost first: top modal (or MainPage), then through NavigationPage/TabbedPage to the leaf.
        internal List<Page> ShownChain()
        {
            var chain = new List<Page>();
            var p = _modals.Count > 0 ? _modals[_modals.Count - 1] : _mainPage;
            while (p != null && !chain.Contains(p))
            {
                chain.Add(p);
                p = p is NavigationPage np ? np.CurrentPage : p is TabbedPage tp ? tp.CurrentPage : null;
            }
            return chain;
        }

        // As on Android, pages appear and disappear a moment after navigation, on the main thread.
        internal static void ScheduleShownUpdate()
        {
            if (_updatePending) return;
            _updatePending = true;
            StandInHost.Enqueue(UpdateShown);
        }

        static void UpdateShown()
        {
            _updatePending = false;
            var now = Current?.ShownChain() ?? new List<Page>();
            var old = _notified;
            _notified = now;
            for (int i = old.Count - 1; i >= 0; i--)
                if (!now.Contains(old[i])) old[i].SendDisappearing();
            var size = StandInHost.ScreenSize;
            foreach (var p in now)
            {
                if (old.Contains(p)) continue;
                p.Layout(new Rectangle(0, 0, size.Width, size.Height));
                StandInHost.RaisePageShown(p);
                if (Current != null && Current.ShownChain().Contains(p)) p.SendAppearing();
            }
        }

        internal static void ResetShown()
        {
            _notified = new List<Page>();
            _updatePending = false;
            _current = null;
        }
    }
}
