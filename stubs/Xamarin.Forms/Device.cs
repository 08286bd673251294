// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Device (Android, main-thread dispatch, timers), DependencyService, MessagingCenter, Command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";

        /// <summary>
        /// OS is fixed to Android in this stub, unlike Xamarin.Forms, which reports the platform
        /// the app is running on.
        /// </summary>
        [Obsolete("OS is obsolete as of version 2.3.4. Please use RuntimePlatform instead.")]
        public static TargetPlatform OS => TargetPlatform.Android;
        /// <summary>
        /// Always "Android" in this stub, unlike Xamarin.Forms, where RuntimePlatform names the
        /// actual platform, so iOS or UWP branches of a switch on it never run here.
        /// </summary>
        public static string RuntimePlatform => Android;

        /// <summary>
        /// Always returns the Android argument here, unlike Xamarin.Forms, which picks the value
        /// for the running platform.
        /// </summary>
        [Obsolete("OnPlatform is obsolete as of version 2.3.4. Please use switch(RuntimePlatform) instead.")]
        public static T OnPlatform<T>(T iOS, T Android, T WinPhone) => Android;

        public static void BeginInvokeOnMainThread(Action action) => StandInHost.Enqueue(action);

        public static void StartTimer(TimeSpan interval, Func<bool> callback) => StandInHost.StartTimer(interval, callback);

        // Android's values for named sizes.
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return targetElementType == typeof(Entry) || targetElementType == typeof(Editor) ? 18 : 14;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly object _lock = new object();
        static readonly List<(Type Service, Type Impl)> _types = new List<(Type, Type)>();
        static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
        static bool _scanned;

        public static void Register<T>() where T : class => Register<T, T>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (_lock)
            {
                _types.RemoveAll(x => x.Service == typeof(T));
                _types.Add((typeof(T), typeof(TImpl)));
                _instances.Remove(typeof(T));
            }
        }

        // One shared instance per service; implementations come from Register or [assembly: Dependency(typeof(X))].
        public static T Get<T>() where T : class
        {
            lock (_lock)
            {
                if (_instances.TryGetValue(typeof(T), out var existing)) return (T)existing;
                var impl = Find(typeof(T));
                if (impl == null && !_scanned) { Scan(); impl = Find(typeof(T)); }
                if (impl == null) return null;
                var instance = (T)Activator.CreateInstance(impl);
                _instances[typeof(T)] = instance;
                return instance;
            }
        }

        static Type Find(Type service)
            => _types.Where(x => x.Service == service).Select(x => x.Impl).FirstOrDefault()
               ?? _types.Select(x => x.Impl).FirstOrDefault(t => service.IsAssignableFrom(t));

        static void Scan()
        {
            _scanned = true;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                foreach (var a in asm.GetCustomAttributes<DependencyAttribute>())
                    if (!_types.Any(x => x.Impl == a.Implementor)) _types.Add((a.Implementor, a.Implementor));
            }
        }

        /// <summary>Stand-in only: forgets registrations and instances (a fresh phone for the next test).</summary>
        internal static void Reset()
        {
            lock (_lock) { _types.Clear(); _instances.Clear(); _scanned = false; }
        }
    }

    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public WeakReference Subscriber;
            public string Message;
            public Type Sender, Args;
            public Action<object, object> Callback;
        }

        static readonly List<Subscription> _subs = new List<Subscription>();

        static void Add(object subscriber, string message, Type sender, Type args, Action<object, object> callback)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            lock (_subs) _subs.Add(new Subscription { Subscriber = new WeakReference(subscriber), Message = message, Sender = sender, Args = args, Callback = callback });
        }

        static void Remove(object subscriber, string message, Type sender, Type args)
        {
            lock (_subs) _subs.RemoveAll(s => s.Message == message && s.Sender == sender && s.Args == args && ReferenceEquals(s.Subscriber.Target, subscriber));
        }

        static void Raise(object sender, string message, Type senderType, Type args, object arg)
        {
            List<Subscription> targets;
            lock (_subs)
            {
                _subs.RemoveAll(s => !s.Subscriber.IsAlive);
                targets = _subs.Where(s => s.Message == message && s.Sender == senderType && s.Args == args).ToList();
            }
            foreach (var s in targets) s.Callback(sender, arg);
        }

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Add(subscriber, message, typeof(TSender), null, (s, a) => { if (source == null || ReferenceEquals(source, s)) callback((TSender)s); });

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Add(subscriber, message, typeof(TSender), typeof(TArgs), (s, a) => { if (source == null || ReferenceEquals(source, s)) callback((TSender)s, (TArgs)a); });

        /// <summary>
        /// A null sender is not checked in this stub and is passed on to callbacks, unlike
        /// Xamarin.Forms, which throws ArgumentNullException for it.
        /// </summary>
        public static void Send<TSender>(TSender sender, string message) where TSender : class
            => Raise(sender, message, typeof(TSender), null, null);

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
            => Raise(sender, message, typeof(TSender), typeof(TArgs), args);

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => Remove(subscriber, message, typeof(TSender), null);

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Remove(subscriber, message, typeof(TSender), typeof(TArgs));

        internal static void Reset() { lock (_subs) _subs.Clear(); }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;

        public Command(Action<object> execute) { _execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
        public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }
        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) { _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute)); }
        public Command(Action execute, Func<bool> canExecute) : this(execute) { if (canExecute == null) throw new ArgumentNullException(nameof(canExecute)); _canExecute = o => canExecute(); }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);
        public void Execute(object parameter) => _execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
