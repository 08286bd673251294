// Stand-in for Xamarin.Forms: the host surface that plays the phone's part (not in the real API), used by stubs/Device and the tests.
// Install() makes the calling thread the main thread (one dispatcher queue; Device.BeginInvokeOnMainThread, Device.StartTimer and
// awaited continuations of page code go to it); RunUntilQuiet() pumps it. Dialogs lists open DisplayAlert/DisplayActionSheet dialogs
// (Choose a button to answer). CurrentPage is the page on screen; VisibleChildren() walks what a user sees; PageShown fires (before
// OnAppearing) for every page that comes on screen, so the platform part can create renderers (follow later content via Element.DescendantAdded).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms
{
    public static class StandInHost
    {
        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (!IsInvokeRequired) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Enqueue(() => { try { d(state); } finally { done.Set(); } });
                    done.Wait();
                }
            }
            public override void OperationStarted() => Interlocked.Increment(ref _pendingAsyncVoid);
            public override void OperationCompleted() { Interlocked.Decrement(ref _pendingAsyncVoid); Signal(); }
            public override SynchronizationContext CreateCopy() => this;
        }

        sealed class Timer { public DateTime Due; public TimeSpan Interval; public Func<bool> Callback; }

        static readonly object _lock = new object();
        static readonly Queue<Action> _queue = new Queue<Action>();
        static readonly List<Timer> _timers = new List<Timer>();
        static readonly AutoResetEvent _wake = new AutoResetEvent(false);
        static readonly MainThreadContext _context = new MainThreadContext();
        static int _mainThreadId = -1;
        static int _pendingAsyncVoid;

        /// <summary>Raised for every page that comes on screen (containers and their current child), before its OnAppearing.</summary>
        public static event Action<Page> PageShown;

        /// <summary>Raised when an exception escapes main-thread work (the app would crash); when nobody listens it is rethrown.</summary>
        public static event Action<Exception> UnhandledException;

        public static Size ScreenSize { get; set; } = new Size(360, 640);

        /// <summary>Makes the calling thread the app's main thread and installs the dispatcher's SynchronizationContext on it.</summary>
        public static void Install()
        {
            _mainThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        /// <summary>Forgets queued work, timers, dialogs, Application.Current and its pages, DependencyService and MessagingCenter
        /// registrations (a fresh phone for the next test).</summary>
        public static void Reset()
        {
            DependencyService.Reset();
            MessagingCenter.Reset();
            lock (_lock) { _queue.Clear(); _timers.Clear(); }
            _pendingAsyncVoid = 0;
            lock (_dialogs) _dialogs.Clear();
            Application.ResetShown();
        }

        public static bool IsMainThread => _mainThreadId == -1 || Environment.CurrentManagedThreadId == _mainThreadId;
        internal static bool IsInvokeRequired => !IsMainThread;

        internal static void Enqueue(Action a)
        {
            lock (_lock) _queue.Enqueue(a);
            Signal();
        }

        internal static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (_lock) _timers.Add(new Timer { Due = DateTime.UtcNow + interval, Interval = interval, Callback = callback });
            Signal();
        }

        static void Signal() => _wake.Set();

        /// <summary>Number of async void methods started on the main thread that have not finished.</summary>
        public static int PendingAsyncOperations => Volatile.Read(ref _pendingAsyncVoid);

        /// <summary>Runs one round of queued work and due timers on the calling (main) thread; returns how many items ran.</summary>
        public static int RunPending()
        {
            int ran = 0;
            while (true)
            {
                Action next = null;
                lock (_lock)
                {
                    if (_queue.Count > 0) next = _queue.Dequeue();
                    else
                    {
                        var now = DateTime.UtcNow;
                        var t = _timers.Where(x => x.Due <= now).OrderBy(x => x.Due).FirstOrDefault();
                        if (t != null)
                        {
                            _timers.Remove(t);
                            next = () => { if (t.Callback()) { t.Due = DateTime.UtcNow + t.Interval; lock (_lock) _timers.Add(t); } };
                        }
                    }
                }
                if (next == null) return ran;
                ran++;
                Run(next);
            }
        }

        static void Run(Action a)
        {
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_context);
            try { a(); }
            catch (Exception ex)
            {
                if (UnhandledException == null) throw;
                UnhandledException(ex);
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }

        /// <summary>How long RunUntilQuiet keeps waiting, with nothing running, for pending async void handlers to finish.</summary>
        public static int PendingWaitMs { get; set; } = 5000;

        /// <summary>
        /// Runs main-thread work until nothing has run for quietMs and no async void handler is still pending (or a dialog waits for
        /// the user, or PendingWaitMs passed with nothing running), giving async work on other threads (HTTP calls) the time to post
        /// back. Returns false if timeoutMs passed first.
        /// </summary>
        public static bool RunUntilQuiet(int quietMs = 300, int timeoutMs = 15000)
        {
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (true)
            {
                if (RunPending() > 0) quiet.Restart();
                bool idle = PendingAsyncOperations <= 0 || Dialogs.Count > 0 || quiet.ElapsedMilliseconds >= PendingWaitMs;
                if (idle && quiet.ElapsedMilliseconds >= quietMs) return true;
                if (total.ElapsedMilliseconds >= timeoutMs) return false;
                _wake.WaitOne(Math.Max(1, Math.Min(20, NextTimerInMs())));
            }
        }

        static int NextTimerInMs()
        {
            lock (_lock)
            {
                if (_queue.Count > 0) return 0;
                if (_timers.Count == 0) return int.MaxValue;
                return (int)Math.Max(0, Math.Min(int.MaxValue, (_timers.Min(t => t.Due) - DateTime.UtcNow).TotalMilliseconds));
            }
        }

        // ---- dialogs ----

        public sealed class Dialog
        {
            internal Action<string> Answer;
            public bool IsActionSheet { get; internal set; }
            public string Title { get; internal set; }
            public string Message { get; internal set; }
            public IReadOnlyList<string> Buttons { get; internal set; }
            public Page Page { get; internal set; }

            /// <summary>Presses a button (by its text) and closes the dialog; the awaiting code continues on the main thread.</summary>
            public void Choose(string button)
            {
                if (!Buttons.Contains(button)) throw new ArgumentException($"No button '{button}' in dialog '{Title}'.");
                lock (_dialogs) _dialogs.Remove(this);
                Answer(button);
            }

            /// <summary>Back button or a touch outside: the dialog is cancelled (an alert answers false, an action sheet null).</summary>
            public void Dismiss()
            {
                lock (_dialogs) _dialogs.Remove(this);
                Answer(null);
            }
        }

        static readonly List<Dialog> _dialogs = new List<Dialog>();

        /// <summary>Open dialogs, oldest first (the last one is on top).</summary>
        public static IReadOnlyList<Dialog> Dialogs { get { lock (_dialogs) return _dialogs.ToList(); } }

        internal static void OpenDialog(Dialog d)
        {
            lock (_dialogs) _dialogs.Add(d);
            Signal();
        }

        // ---- screen ----

        /// <summary>The page on screen: the top modal page or MainPage, followed through NavigationPage/TabbedPage to the leaf.</summary>
        public static Page CurrentPage => Application.Current?.ShownChain().LastOrDefault();

        /// <summary>The Android back button: dismisses the top open dialog if any; else, as FormsAppCompatActivity passes it on, goes to
        /// the top modal page (popped if it does not handle it) or to MainPage (a NavigationPage pops). Returns false when nothing
        /// handled it, i.e. Android would close the app.</summary>
        public static bool PressBack()
        {
            var dialog = Dialogs.LastOrDefault();
            if (dialog != null) { dialog.Dismiss(); return true; }
            var app = Application.Current;
            if (app == null) return false;
            if (app.Modals.Count > 0)
            {
                if (!app.Modals[app.Modals.Count - 1].SendBackButtonPressed()) app.PopModal();
                return true;
            }
            return app.MainPage?.SendBackButtonPressed() ?? false;
        }

        internal static void RaisePageShown(Page p) => PageShown?.Invoke(p);

        /// <summary>The children a user sees of an element: page content, layout children, scroll/frame/content view content,
        /// a ListView's header, realized rows (ListView.Rows: cells, BindingContext = item) and footer, a TableView's cells (section
        /// titles: TableView.Root), a ViewCell's view, a NavigationPage's/TabbedPage's current page. IsVisible false is left out.
        /// (Toolbar items: Page.ToolbarItems; tabs: TabbedPage.Children.)</summary>
        public static IEnumerable<Element> VisibleChildren(Element element)
        {
            if (element == null) yield break;
            if (element is NavigationPage np) { if (np.CurrentPage != null) yield return np.CurrentPage; yield break; }
            if (element is TabbedPage tp) { if (tp.CurrentPage != null) yield return tp.CurrentPage; yield break; }
            foreach (var c in element.LogicalChildren)
                if (!(c is VisualElement v) || v.IsVisible)
                    yield return c;
        }
    }
}
