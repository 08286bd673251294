// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): BindableProperty, BindableObject (values, bindings, inherited BindingContext).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        internal ValidateValueDelegate ValidateValue;
        internal BindingPropertyChangedDelegate PropertyChanged;
        internal BindingPropertyChangingDelegate PropertyChanging;
        internal CoerceValueDelegate CoerceValue;
        internal CreateDefaultValueDelegate DefaultValueCreator;

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator)
        {
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            DefaultValue = defaultValue;
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
        }

        /// <summary>
        /// Unlike Xamarin.Forms, which throws ArgumentNullException for a null property name,
        /// return type or declaring type, this stub checks none of them. A default value whose type
        /// does not match the return type is stored as given here, where Xamarin.Forms rejects it
        /// with ArgumentException.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);

        // Converts a value to ReturnType the way bindings and SetValue need (assignable, numeric, ToString, implicit operators).
        internal bool TryConvert(ref object value) => TryConvertTo(ReturnType, ref value);

        internal static bool TryConvertTo(Type type, ref object value)
        {
            if (value == null)
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            var vt = value.GetType();
            if (type.IsAssignableFrom(vt)) return true;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsAssignableFrom(vt)) return true;
            if (target == typeof(string)) { value = value.ToString(); return true; }
            var op = FindImplicit(target, vt, target) ?? FindImplicit(vt, vt, target);
            if (op != null) { value = op.Invoke(null, new[] { value }); return true; }
            try
            {
                if (target.IsEnum)
                {
                    value = value is string s ? Enum.Parse(target, s) : Enum.ToObject(target, value);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    value = Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        static MethodInfo FindImplicit(Type on, Type from, Type to)
        {
            foreach (var m in on.GetMethods(BindingFlags.Public | BindingFlags.Static))
                if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
                    return m;
            return null;
        }

        public override string ToString() => PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        sealed class Slot
        {
            public object Value;
            public BindingExpression Binding;
        }

        readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        bool _contextSetExplicitly;
        object _inheritedContext;

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null,
            propertyChanged: (b, o, n) => b.ApplyBindingContext());

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        Slot GetSlot(BindableProperty p, bool create)
        {
            if (!_slots.TryGetValue(p, out var s) && create)
            {
                s = new Slot();
                s.Value = p.DefaultValueCreator != null ? p.DefaultValueCreator(this) : p.DefaultValue;
                _slots[p] = s;
            }
            return s;
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (_slots.TryGetValue(property, out var s)) return s.Value;
            if (property.DefaultValueCreator != null) return GetSlot(property, true).Value;
            return property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, false, true);

        internal void SetValueFromBinding(BindableProperty property, object value) => SetValueCore(property, value, true, false);
        internal void SetValueFromRenderer(BindableProperty property, object value) => SetValueCore(property, value, false, false);

        void SetValueCore(BindableProperty property, object value, bool fromBinding, bool manual)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (property == BindingContextProperty && !fromBinding && manual) _contextSetExplicitly = true;
            if (!property.TryConvert(ref value))
                return; // as Xamarin.Forms: a value of the wrong type is ignored (logged there)
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.CoerceValue != null) value = property.CoerceValue(this, value);

            var slot = GetSlot(property, true);
            if (!fromBinding && manual && slot.Binding != null)
            {
                if (slot.Binding.Mode == BindingMode.OneWay)
                    RemoveBinding(property);
            }
            var old = slot.Value;
            bool same = property == BindingContextProperty ? ReferenceEquals(old, value) : Equals(old, value);
            if (same) return;

            // Only the property's own changing callback runs here. Xamarin.Forms also raises the
            // object's PropertyChanging event before the value is stored, and this stub has no
            // such event.
            property.PropertyChanging?.Invoke(this, old, value);
            slot.Value = value;
            if (!fromBinding && slot.Binding != null) slot.Binding.OnTargetChanged(); // as Xamarin.Forms: the source first, then the property's callback
            property.PropertyChanged?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            var slot = GetSlot(targetProperty, true);
            slot.Binding?.Unapply();
            slot.Binding = new BindingExpression(binding, this, targetProperty);
            slot.Binding.Apply(targetProperty == BindingContextProperty ? _inheritedContext : BindingContext);
        }

        internal void RemoveBinding(BindableProperty property)
        {
            var slot = GetSlot(property, false);
            if (slot?.Binding == null) return;
            slot.Binding.Unapply();
            slot.Binding = null;
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            bindable._inheritedContext = value;
            if (bindable._contextSetExplicitly) return;
            var slot = bindable.GetSlot(BindingContextProperty, false);
            if (slot?.Binding != null) { slot.Binding.Apply(value); return; }
            bindable.SetValueCore(BindingContextProperty, value, true, false);
        }

        void ApplyBindingContext()
        {
            var ctx = BindingContext;
            foreach (var kv in new List<KeyValuePair<BindableProperty, Slot>>(_slots))
                if (kv.Key != BindingContextProperty && kv.Value.Binding != null)
                    kv.Value.Binding.Apply(ctx);
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
