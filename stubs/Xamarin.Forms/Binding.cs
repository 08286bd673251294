// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Binding, IValueConverter, SetBinding extensions; live binding expressions over dotted paths.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        /// <summary>
        /// Mode and the other binding settings are plain properties here and can be changed at any
        /// time. Xamarin.Forms throws InvalidOperationException when a binding that is already
        /// applied to a target is changed.
        /// </summary>
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }

        internal virtual object GetSourceValue(object value, Type targetType)
        {
            if (StringFormat != null) return string.Format(StringFormat, value);
            return value;
        }

        internal virtual object GetTargetValue(object value, Type sourceType) => value;
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";

        public Binding() { }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            // A null or blank path is stored as given in this stub, and a blank one later acts as
            // the self path. Xamarin.Forms throws ArgumentNullException for a null path and
            // ArgumentException for an empty or whitespace one.
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; } = SelfPath;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        internal override object GetSourceValue(object value, Type targetType)
        {
            if (Converter != null) value = Converter.Convert(value, targetType, ConverterParameter, CultureInfo.CurrentUICulture);
            return base.GetSourceValue(value, targetType);
        }

        internal override object GetTargetValue(object value, Type sourceType)
        {
            if (Converter != null) value = Converter.ConvertBack(value, sourceType, ConverterParameter, CultureInfo.CurrentUICulture);
            return value;
        }

        // x => x.A.B, x => (object)x.A, x => x.List[0]  →  "A.B", "A", "List[0]"
        internal static string PathOf(Expression e)
        {
            var parts = new List<string>();
            while (true)
            {
                if (e is UnaryExpression u && (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked)) { e = u.Operand; continue; }
                if (e is MemberExpression m) { parts.Insert(0, m.Member.Name); e = m.Expression; continue; }
                if (e is MethodCallExpression c && c.Method.Name == "get_Item" && c.Arguments.Count == 1)
                {
                    var arg = Expression.Lambda(c.Arguments[0]).Compile().DynamicInvoke();
                    parts.Insert(0, "[" + arg + "]");
                    e = c.Object;
                    continue;
                }
                if (e is BinaryExpression b && b.NodeType == ExpressionType.ArrayIndex)
                {
                    parts.Insert(0, "[" + Expression.Lambda(b.Right).Compile().DynamicInvoke() + "]");
                    e = b.Left;
                    continue;
                }
                break;
            }
            if (parts.Count == 0) return SelfPath;
            return string.Join(".", parts).Replace(".[", "[");
        }
    }

    // The live side of one binding on one target property.
    internal sealed class BindingExpression
    {
        sealed class Part
        {
            public string Name;      // property name, or null for an indexer
            public string Index;     // indexer argument
            public object Source;    // object this part is read from
            public PropertyChangedEventHandler Handler;
        }

        internal readonly BindingBase Binding;
        readonly BindableObject _target;
        readonly BindableProperty _property;
        readonly List<Part> _parts = new List<Part>();
        object _context;
        bool _applying, _writing, _changedWhileWriting;
        bool _applied;

        public BindingExpression(BindingBase binding, BindableObject target, BindableProperty property)
        {
            Binding = binding;
            _target = target;
            _property = property;
            Mode = binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;
            var path = (binding as Binding)?.Path;
            if (!string.IsNullOrWhiteSpace(path) && path.Trim() != Xamarin.Forms.Binding.SelfPath)
            {
                foreach (var raw in path.Trim().Split('.'))
                {
                    var name = raw.Trim();
                    int br = name.IndexOf('[');
                    if (br < 0) { _parts.Add(new Part { Name = name }); continue; }
                    if (br > 0) _parts.Add(new Part { Name = name.Substring(0, br) });
                    _parts.Add(new Part { Index = name.Substring(br + 1, name.IndexOf(']') - br - 1) });
                }
            }
        }

        public BindingMode Mode { get; }

        object Source => (Binding as Binding)?.Source ?? _context;

        public void Apply(object context)
        {
            if (Mode == BindingMode.OneTime && _applied && Equals(context, _context)) return;
            _context = context;
            _applied = true;
            if (Mode == BindingMode.OneWayToSource) OnTargetChanged();
            else ApplyToTarget();
        }

        public void Unapply()
        {
            foreach (var p in _parts) Unhook(p);
            _context = null;
        }

        void Unhook(Part p)
        {
            if (p.Source is INotifyPropertyChanged n && p.Handler != null) n.PropertyChanged -= p.Handler;
            p.Source = null;
            p.Handler = null;
        }

        // Walks the path from the source, (re)subscribing to every object on it; returns false if a link is null.
        bool Subscribe(bool readFinal, out object value)
        {
            object cur = Source;
            value = null;
            if (cur == null)
            {
                foreach (var p in _parts) Unhook(p);
                return false;
            }
            for (int i = 0; i < _parts.Count; i++)
            {
                var p = _parts[i];
                if (!ReferenceEquals(p.Source, cur))
                {
                    Unhook(p);
                    p.Source = cur;
                    if (cur is INotifyPropertyChanged n && Mode != BindingMode.OneTime)
                    {
                        var part = p;
                        p.Handler = (s, e) => OnSourceChanged(part, e.PropertyName);
                        n.PropertyChanged += p.Handler;
                    }
                }
                if (cur == null)
                {
                    for (int j = i + 1; j < _parts.Count; j++) Unhook(_parts[j]);
                    return false;
                }
                if (i == _parts.Count - 1 && !readFinal) return true;
                if (!TryRead(cur, p, out cur))
                {
                    for (int j = i + 1; j < _parts.Count; j++) Unhook(_parts[j]);
                    return false;
                }
            }
            value = cur;
            return true;
        }

        void Subscribe(bool readFinal) => Subscribe(readFinal, out _);

        static PropertyInfo FindProperty(Type t, string name)
        {
            for (var type = t; type != null; type = type.BaseType)
            {
                var pi = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (pi != null) return pi;
            }
            foreach (var itf in t.GetInterfaces())
            {
                var pi = itf.GetProperty(name);
                if (pi != null) return pi;
            }
            return null;
        }

        static PropertyInfo FindIndexer(Type t, out Type argType)
        {
            argType = null;
            foreach (var pi in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var ps = pi.GetIndexParameters();
                if (ps.Length == 1) { argType = ps[0].ParameterType; return pi; }
            }
            return null;
        }

        static bool TryRead(object obj, Part p, out object value)
        {
            value = null;
            if (p.Name != null)
            {
                var pi = FindProperty(obj.GetType(), p.Name);
                if (pi == null || pi.GetMethod == null) return false;
                value = pi.GetValue(obj);
                return true;
            }
            var ip = FindIndexer(obj.GetType(), out var at);
            if (ip == null) return false;
            object arg = p.Index;
            if (!BindableProperty.TryConvertTo(at, ref arg)) return false;
            try { value = ip.GetValue(obj, new[] { arg }); return true; }
            catch (TargetInvocationException) { return false; }
        }

        void OnSourceChanged(Part part, string name)
        {
            bool match = string.IsNullOrEmpty(name) || name == part.Name || (part.Name == null && (name == "Item[]" || name == "Item"));
            if (!match) return;
            if (StandInHost.IsInvokeRequired) { Device.BeginInvokeOnMainThread(Refresh); return; }
            Refresh();
        }

        void Refresh()
        {
            if (_writing) { _changedWhileWriting = true; return; }
            if (_applying) return;
            if (Mode == BindingMode.OneWayToSource) { Subscribe(false); return; }
            ApplyToTarget();
        }

        void ApplyToTarget()
        {
            if (_applying) return;
            object value = Source;
            // No source, or a link of the path is null or missing: the property's default value.
            if (_parts.Count == 0 ? value == null : !Subscribe(true, out value))
            {
                _target.SetValueFromBinding(_property, _property.DefaultValue);
                return;
            }
            if (Mode == BindingMode.OneTime) foreach (var p in _parts) Unhook(p);
            value = Binding.GetSourceValue(value, _property.ReturnType);
            if (!BindableProperty.TryConvertTo(_property.ReturnType, ref value)) return;
            _applying = true;
            try { _target.SetValueFromBinding(_property, value); }
            finally { _applying = false; }
        }

        // Target changed: write back to the source for TwoWay / OneWayToSource.
        public void OnTargetChanged()
        {
            if (_applying || _writing || (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource)) return;
            if (_parts.Count == 0) return;
            if (!Subscribe(false, out _)) return;
            var last = _parts[_parts.Count - 1];
            var owner = last.Source;
            if (owner == null) return;
            PropertyInfo pi;
            object[] index = null;
            if (last.Name != null) pi = FindProperty(owner.GetType(), last.Name);
            else
            {
                pi = FindIndexer(owner.GetType(), out var at);
                object arg = last.Index;
                if (pi == null || !BindableProperty.TryConvertTo(at, ref arg)) return;
                index = new[] { arg };
            }
            if (pi == null || pi.SetMethod == null || !pi.SetMethod.IsPublic) return;
            object value = Binding.GetTargetValue(_target.GetValue(_property), pi.PropertyType);
            if (!BindableProperty.TryConvertTo(pi.PropertyType, ref value)) return;
            _writing = true;
            _changedWhileWriting = false;
            try { pi.SetValue(owner, value, index); }
            finally { _writing = false; }
            // The source may have changed the value it was given (trimmed, clamped...): show what it holds, as Xamarin.Forms does.
            if (_changedWhileWriting && Mode == BindingMode.TwoWay) ApplyToTarget();
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));

        public static void SetBinding<TSource>(this BindableObject self, BindableProperty targetProperty, Expression<Func<TSource, object>> sourceProperty,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(Binding.PathOf(sourceProperty.Body), mode, converter, stringFormat: stringFormat));
    }
}
