// Stand-in for Xamarin.Controls.SignaturePad (Android): SignaturePadView keeps the strokes a finger draws.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AColor = Android.Graphics.Color;
using Bitmap = Android.Graphics.Bitmap;

namespace SignaturePad
{
    public class SignaturePadView : ViewGroup
    {
        // Strokes as lists of points; Points gives them joined with PointF.Empty between strokes, as the component does.
        readonly List<PointF[]> strokes = new List<PointF[]>();

        public SignaturePadView(Context context) : base(context)
        {
            Caption = new TextView(context);
            ClearLabel = new TextView(context) { Text = "Clear" };
            SignaturePrompt = new TextView(context) { Text = "X" };
            ClearLabel.Click += (s, e) => Clear();
            AddView(SignaturePrompt);
            AddView(Caption);
            AddView(ClearLabel);
        }

        public TextView Caption { get; }
        public TextView ClearLabel { get; }
        public TextView SignaturePrompt { get; }
        public AColor SignatureLineColor { get; set; } = AColor.Black;
        public AColor StrokeColor { get; set; } = AColor.Black;
        public AColor BackgroundColor { get; set; } = AColor.White;
        public float StrokeWidth { get; set; } = 2f;

        public bool IsBlank => strokes.Count == 0;

        public IEnumerable<PointF> Points =>
            strokes.SelectMany((stroke, i) => i == 0 ? stroke : new[] { PointF.Empty }.Concat(stroke)).ToArray();

        public void LoadPoints(PointF[] points)
        {
            strokes.Clear();
            var current = new List<PointF>();
            foreach (var p in points ?? new PointF[0])
            {
                if (p.IsEmpty) { AddStroke(current); current = new List<PointF>(); }
                else current.Add(p);
            }
            AddStroke(current);
        }

        public void Clear() => strokes.Clear();

        internal void AddStroke(IList<PointF> stroke) { if (stroke.Count > 0) strokes.Add(stroke.ToArray()); }

        // A bitmap of the pad's size (or, before layout, of the drawn area) in the fill colour.
        public Bitmap GetImage(AColor strokeColor, AColor fillColor, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            // No stroke is painted here and strokeColor and keepAspectRatio are ignored, while the
            // component's image shows the signature.
            var all = strokes.SelectMany(s => s).ToList();
            if (shouldCrop && all.Count > 0)
                return new Bitmap((int)(all.Max(p => p.X) - all.Min(p => p.X)) + 1, (int)(all.Max(p => p.Y) - all.Min(p => p.Y)) + 1, null, fillColor);
            int w = Width > 0 ? Width : all.Count > 0 ? (int)all.Max(p => p.X) + 1 : 1;
            int h = Height > 0 ? Height : all.Count > 0 ? (int)all.Max(p => p.Y) + 1 : 1;
            return new Bitmap(w, h, null, fillColor);
        }
    }
}
