// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init/Forms.Context, FormsAppCompatActivity.LoadApplication, the renderer
// registry ([assembly: ExportRenderer]) and Platform, which gives each element of a page on screen its exported renderer
// (created with the activity's Context, Element set, OnElementChanged called, PropertyChanged forwarded); ColorExtensions, FontExtensions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Graphics;
using Android.OS;
using AContext = global::Android.Content.Context;
using AColor = global::Android.Graphics.Color;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { Handler = handler; Target = target; }
        internal Type Handler { get; }
        internal Type Target { get; }
    }

    public static class Forms
    {
        static bool _initialized;
        public static AContext Context { get; private set; }

        public static void Init(AContext activity, Bundle bundle)
        {
            Context = activity;
            if (_initialized) return;
            _initialized = true;
            StandInHost.PageShown += Xamarin.Forms.Platform.Android.Platform.OnPageShown;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        // As the real activity: the application becomes Application.Current and its MainPage goes on screen.
        protected void LoadApplication(Application application)
        {
            if (application == null) throw new ArgumentNullException(nameof(application));
            Application.Current = application;
        }
    }

    public class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly ConditionalWeakTable<Page, object> Followed = new ConditionalWeakTable<Page, object>();
        static readonly Dictionary<Type, Type> Registry = new Dictionary<Type, Type>();
        static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();

        public static IVisualElementRenderer GetRenderer(VisualElement element)
            => element != null && Renderers.TryGetValue(element, out var r) ? r : null;

        // A page comes on screen: every element in it gets its renderer, and so does every element added to it later.
        internal static void OnPageShown(Page page)
        {
            if (!Followed.TryGetValue(page, out _))
            {
                Followed.Add(page, null);
                page.DescendantAdded += (s, e) => Attach(e.Element);
            }
            Attach(page);
            foreach (var e in page.Descendants().ToList()) Attach(e);
        }

        static void Attach(Element element)
        {
            if (!(element is VisualElement ve) || Renderers.TryGetValue(ve, out _)) return;
            var type = RendererType(ve.GetType());
            // With no exported renderer for the type or a base type, the element gets none here,
            // whereas Xamarin.Forms gives it a built-in renderer or a DefaultRenderer.
            if (type == null) return;
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(AContext) }, null);
            var renderer = (IVisualElementRenderer)(ctor != null ? ctor.Invoke(new object[] { Forms.Context }) : Activator.CreateInstance(type, true));
            Renderers.Add(ve, renderer);
            renderer.SetElement(ve);
        }

        // The renderer exported for the element's type or its nearest base type, from every loaded assembly.
        static Type RendererType(Type elementType)
        {
            lock (Registry)
            {
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic || !Scanned.Add(asm)) continue;
                    foreach (var a in asm.GetCustomAttributes<ExportRendererAttribute>()) Registry[a.Handler] = a.Target;
                }
                for (var t = elementType; t != null; t = t.BaseType)
                    if (Registry.TryGetValue(t, out var r)) return r;
                return null;
            }
        }
    }

    public static class ColorExtensions
    {
        /// <summary>
        /// Here a negative channel becomes 0, so Color.Default (components all -1) gives
        /// transparent black, and 0.5 gives 127; Xamarin.Forms casts the product to byte without
        /// clamping.
        /// </summary>
        static byte Channel(double c) => (byte)(byte.MaxValue * Math.Max(0, c));

        public static AColor ToAndroid(this Color self) => new AColor(Channel(self.R), Channel(self.G), Channel(self.B), Channel(self.A));
    }

    public static class FontExtensions
    {
        public static Typeface ToTypeface(this Font self)
        {
            if (self.IsDefault) return Typeface.Default;
            var style = (self.FontAttributes.HasFlag(FontAttributes.Bold) ? TypefaceStyle.Bold : TypefaceStyle.Normal)
                        | (self.FontAttributes.HasFlag(FontAttributes.Italic) ? TypefaceStyle.Italic : TypefaceStyle.Normal);
            // The family name goes straight to Typeface.Create here; Xamarin.Forms can also load
            // the font from a file in the app's assets.
            return string.IsNullOrWhiteSpace(self.FontFamily) ? Typeface.Create(Typeface.Default, style) : Typeface.Create(self.FontFamily, style);
        }
    }
}
