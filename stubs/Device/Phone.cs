// Stand-in for the phone (stubs/Device): the driver that plays Android's part for DraveTo, used by Program and the tests.
// Start() launches the [Activity(MainLauncher = true)] class on the stand-ins; Screen() prints the page on screen (type and
// title, toolbar, every visible control numbered, open dialogs, and what Android showed since the last look); Do(command)
// works it as a user would and returns the screen after the main thread went quiet.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using DraveTo.Forms.CustomControls;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using XHost = Xamarin.Forms.StandInHost;
using AHost = Android.StandInHost;

namespace DraveTo.Device
{
    public sealed class Phone
    {
        public const string Help = "commands: tap N|text, type N text, enter N, pick N value (picker item, date yyyy-MM-dd or +days, time HH:mm, segment), "
            + "toggle N, tool NAME, tab NAME, choose BUTTON, field K text (native dialog), back, refresh (pull the list), gps LAT LON | gps off | gps on, draw N, "
            + "push key=value..., open (tap the last notification), token TOKEN, wait SECONDS, screen, quit";

        readonly List<Element> numbered = new List<Element>();

        public void Start()
        {
            XHost.Install();
            AHost.Launch(AHost.FindMainLauncher(typeof(DraveTo.Forms.App).Assembly));
            Settle();
        }

        public void Settle() => XHost.RunUntilQuiet();

        public string Do(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            string verb = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
            switch (verb)
            {
                case "tap": Tap(Find(rest)); break;
                case "type": { var (target, text) = Split(rest); Type(Find(target), text); break; }
                case "enter": ((Entry)Find(rest)).SendCompleted(); break;
                case "pick": { var (target, value) = Split(rest); Pick(Find(target), value); break; }
                case "toggle": Toggle(Find(rest)); break;
                case "tool": Toolbar().First(t => Same(t.Text, rest)).Activate(); break;
                case "tab": { var tp = Tabs() ?? throw new ArgumentException("no tabs on screen"); tp.CurrentPage = tp.Children.First(c => Same(c.Title, rest)); break; }
                case "choose": Choose(rest); break;
                // The whole text is set in one assignment, where a phone's keyboard changes it a
                // character at a time; K counts the top native dialog's fields from 1.
                case "field": { var (k, text) = Split(rest); AHost.Dialogs.Last().EditTexts[int.Parse(k) - 1].Text = text; break; }
                case "back": XHost.PressBack(); break;
                // The refresh starts with no pull gesture, on the first list that allows pulling;
                // a screen with no such list throws from First.
                case "refresh": All(XHost.CurrentPage).OfType<ListView>().First(l => l.IsPullToRefreshEnabled).BeginRefresh(); break;
                case "gps": Gps(rest); break;
                // Each draw adds the same three-point stroke at fixed coordinates, whatever the
                // pad's size, rather than a path a finger traces.
                case "draw": AHost.Draw((SignaturePad.SignaturePadView)StandInPlugins.GetNativeControl((VisualElement)Find(rest)),
                    new System.Drawing.PointF(10, 10), new System.Drawing.PointF(60, 40), new System.Drawing.PointF(120, 20)); break;
                case "push": AHost.DeliverPush(Pairs(rest)); break;
                case "token": AHost.RefreshFirebaseToken(rest); break;
                case "open": AHost.OpenNotification(); break;
                case "wait": Wait(double.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "screen": break;
                case "help": return Help;
                default: throw new ArgumentException("unknown command '" + verb + "'; " + Help);
            }
            Settle();
            return Screen();
        }

        #region acting

        static (string, string) Split(string s)
        {
            var p = s.Split(' ', 2);
            return (p[0], p.Length > 1 ? p[1] : "");
        }

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        // A control by its number on the last screen, or by its text (whole text first, then a part of it).
        public Element Find(string target)
        {
            target = target.Trim().Trim('"');
            if (numbered.Count == 0) Screen();
            if (int.TryParse(target, out int n))
                return n >= 1 && n <= numbered.Count ? numbered[n - 1] : throw new ArgumentException("no control " + n);
            return numbered.FirstOrDefault(e => Same(Text(e), target))
                ?? numbered.FirstOrDefault(e => (Text(e) ?? "").IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0)
                ?? throw new ArgumentException("no control shows '" + target + "'");
        }

        static void Tap(Element e)
        {
            switch (e)
            {
                case Button b: b.SendClicked(); return;
                case Cell c when c.Parent is ListView lv: lv.NotifyRowTapped(lv.Rows.ToList().IndexOf(c), c); return;
                case Cell c: c.SendTapped(); return;
                case BrareMexCheckBox _: Toggle(e); return;
            }
            for (var el = e; el != null; el = el.Parent)
            {
                if (el is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer t) { if (v.IsEnabled) t.SendTapped(v); return; }
                if (el is Cell c) { Tap(c); return; }
            }
            throw new ArgumentException("nothing happens on a tap there");
        }

        static void Type(Element e, string text)
        {
            // As with field, the text is replaced in one assignment rather than typed key by key.
            if (e is Entry en) en.Text = text;
            else if (e is Editor ed) ed.Text = text;
            else throw new ArgumentException("not a text field");
        }

        static void Toggle(Element e)
        {
            switch (e)
            {
                case Switch s: s.IsToggled = !s.IsToggled; break;
                case BrareMexCheckBox cb:
                    // When the control has a native view, the click goes through it as a finger's
                    // would; otherwise IsChecked is flipped on the Forms control without the
                    // native side.
                    if (StandInPlugins.GetNativeControl(cb) is Android.Views.View native) native.PerformClick();
                    else cb.IsChecked = !cb.IsChecked;
                    break;
                default: throw new ArgumentException("nothing to toggle there");
            }
        }

        static void Pick(Element e, string value)
        {
            value = value.Trim().Trim('"');
            switch (e)
            {
                case Picker p:
                    int i = p.Items.ToList().FindIndex(x => Same(x, value));
                    p.SelectedIndex = i >= 0 ? i : int.Parse(value) - 1;
                    break;
                case DatePicker d:
                    var date = value.StartsWith("+") || value.StartsWith("-") ? DateTime.Today.AddDays(int.Parse(value)) : DateTime.Parse(value, CultureInfo.InvariantCulture);
                    if (d is BrareMexDatePicker nd) nd.NullableDate = date; // the dialog's OK sets the value, also when it shows that date already
                    else d.Date = date;
                    break;
                case TimePicker t: t.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture); break;
                case BrareMexSegmentControl s:
                    int k = Array.FindIndex(s.SegmentNames, x => Same(x, value));
                    if (k < 0) k = int.Parse(value);
                    // As with the check box, the native RadioGroup is checked when there is one;
                    // otherwise the index is set on the Forms control directly.
                    if (StandInPlugins.GetNativeControl(s) is Android.Widget.RadioGroup g) g.Check(g.GetChildAt(k).Id);
                    else s.SelectedSegmentIndex = k;
                    break;
                case SfSchedule sc: StandInPlugins.TapScheduleCell(sc, DateTime.Parse(value, CultureInfo.InvariantCulture)); break;
                default: throw new ArgumentException("nothing to pick there");
            }
        }

        static void Choose(string button)
        {
            button = button.Trim().Trim('"');
            var native = AHost.Dialogs.LastOrDefault();
            var forms = XHost.Dialogs.LastOrDefault();
            if (native != null && (forms == null || native.Buttons.Any(b => Same(b.Text, button)))) native.Press(button);
            else if (forms != null) forms.Choose(forms.Buttons.FirstOrDefault(b => Same(b, button)) ?? button);
            else throw new ArgumentException("no dialog is open");
        }

        static void Gps(string arg)
        {
            if (Same(arg, "off")) { StandInPlugins.LocationEnabled = false; return; }
            StandInPlugins.LocationEnabled = true;
            if (Same(arg, "on")) return;
            var p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            StandInPlugins.SetPosition(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture));
        }

        static Dictionary<string, string> Pairs(string s)
        {
            var d = new Dictionary<string, string>();
            foreach (var pair in System.Text.RegularExpressions.Regex.Matches(s, "(\\w+)=(\"[^\"]*\"|\\S*)"))
            {
                var m = (System.Text.RegularExpressions.Match)pair;
                d[m.Groups[1].Value] = m.Groups[2].Value.Trim('"');
            }
            return d;
        }

        void Wait(double seconds)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            // Queued main-thread work runs only at these polls, about every 20 ms, where a phone's
            // main thread runs it as it arrives.
            while (DateTime.UtcNow < until) { XHost.RunPending(); Thread.Sleep(20); }
        }

        #endregion

        #region screen

        static IEnumerable<ToolbarItem> Toolbar()
        {
            for (Element p = XHost.CurrentPage; p != null; p = p.Parent)
                if (p is Page page) foreach (var t in page.ToolbarItems) yield return t;
        }

        static TabbedPage Tabs()
        {
            for (Element p = XHost.CurrentPage; p != null; p = p.Parent) if (p is TabbedPage tp) return tp;
            return null;
        }

        public string Screen()
        {
            numbered.Clear();
            var sb = new StringBuilder();
            var page = XHost.CurrentPage;
            sb.AppendLine(page == null ? "== (no page) ==" : "== " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\"") + (page.IsBusy ? " (busy)" : "") + " ==");
            var tools = Toolbar().Select(t => "[" + t.Text + "]").ToList();
            if (tools.Count > 0) sb.AppendLine("toolbar: " + string.Join(" ", tools));
            if (Tabs() is TabbedPage tabs) sb.AppendLine("tabs: " + string.Join(" ", tabs.Children.Select(c => c == tabs.CurrentPage ? "<" + c.Title + ">" : "[" + c.Title + "]")));
            if (page != null) Walk(page, 1, sb);
            foreach (var d in XHost.Dialogs)
                sb.AppendLine((d.IsActionSheet ? "action sheet: " : "alert: ") + d.Title + (string.IsNullOrEmpty(d.Message) ? "" : " / " + d.Message)
                    + "  " + string.Join(" ", d.Buttons.Select(b => "[" + b + "]")));
            foreach (var d in AHost.Dialogs) sb.AppendLine("dialog: " + d);
            foreach (var ev in AHost.TakeEvents()) sb.AppendLine("event: " + ev);
            return sb.ToString().TrimEnd();
        }

        void Walk(Element e, int depth, StringBuilder sb)
        {
            foreach (var child in XHost.VisibleChildren(e))
            {
                string line = Describe(child);
                int d = depth;
                if (line != null)
                {
                    bool act = Actionable(child);
                    if (act) numbered.Add(child);
                    sb.Append(new string(' ', depth * 2)).AppendLine((act ? "[" + numbered.Count + "] " : "") + line);
                    d++;
                }
                if (!(child is Cell) || HasActionableInside(child)) Walk(child, d, sb);
            }
        }

        static bool Tappable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static bool Actionable(Element e) =>
            e is Button || e is InputView || e is Switch || e is Picker || e is DatePicker || e is TimePicker || e is Cell
            || e is BrareMexCheckBox || e is BrareMexSegmentControl || e is BrareMexSignaturePad || e is SfSchedule || Tappable(e)
            || (e is Label && e.Parent is View p && Tappable(p));

        static bool HasActionableInside(Element e) =>
            XHost.VisibleChildren(e).Any(c => (Actionable(c) && (!(c is Label) || Tappable(c))) || HasActionableInside(c));

        static IEnumerable<string> Texts(Element e)
        {
            foreach (var c in XHost.VisibleChildren(e))
            {
                var t = c is Label || c is Button || c is InputView ? Text(c) : null;
                if (!string.IsNullOrWhiteSpace(t)) yield return t.Trim();
                foreach (var inner in Texts(c)) yield return inner;
            }
        }

        static string Text(Element e)
        {
            switch (e)
            {
                case Label l: return l.Text;
                case Button b: return b.Text;
                case Entry en: return en.Text;
                case Editor ed: return ed.Text;
                case TextCell tc: return tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " | " + tc.Detail);
                case BrareMexCheckBox cb: return cb.Text;
                case Cell c: return string.Join(" | ", Texts(c));
                case Image img when Tappable(img): return Source(img.Source); // an icon is found by its picture's name
                default: return Tappable(e) ? string.Join(" | ", Texts(e)) : null;
            }
        }

        static string Describe(Element e)
        {
            switch (e)
            {
                case Label l: return string.IsNullOrWhiteSpace(l.Text) ? null : "Label: " + l.Text.Trim();
                case Button b: return "Button: " + b.Text + (b.IsEnabled ? "" : " (disabled)");
                case Entry en: return "Entry (" + en.Placeholder + "): " + (en.IsPassword && !string.IsNullOrEmpty(en.Text) ? new string('*', en.Text.Length) : en.Text) + (en.IsEnabled ? "" : " (disabled)");
                case Editor ed: return "Editor: " + ed.Text + (ed.IsEnabled ? "" : " (disabled)");
                case Switch s: return "Switch: " + (s.IsToggled ? "on" : "off");
                case Picker p: return "Picker (" + p.Title + "): " + (p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "") + "  {" + string.Join(" | ", p.Items) + "}";
                case BrareMexDatePicker nd when nd.NullableDate == null: return "Date: " + nd.DisplayValue;
                case DatePicker dp: return "Date: " + dp.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case TimePicker tp: return "Time: " + tp.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture);
                case BrareMexCheckBox cb: return "CheckBox [" + (cb.IsChecked ? "x" : " ") + "] " + cb.Text;
                case BrareMexSegmentControl sc: return "Segments: " + string.Join(" | ", sc.SegmentNames.Select((s, i) => i == sc.SelectedSegmentIndex ? "<" + s + ">" : s));
                case BrareMexSignaturePad sp: return "SignaturePad" + (sp.IsBlank ? " (blank)" : " (signed)");
                case CalrarelWebView wv: return "WebView: " + wv.Uri;
                case WebView w: return "WebView: " + (w.Source is UrlWebViewSource u ? u.Url : "");
                case ActivityIndicator ai: return ai.IsRunning ? "(working...)" : null;
                case SfSchedule sch: return "Schedule " + sch.ScheduleView + " " + StandInPlugins.VisibleDate(sch).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    + (sch.DataSource is IEnumerable<ScheduleAppointment> apps ? ": " + string.Join(" | ", apps
                        .Where(a => sch.ScheduleView == ScheduleView.MonthView || a.StartTime.Date == StandInPlugins.VisibleDate(sch).Date)
                        .Select(a => a.StartTime.ToString("MM-dd HH:mm", CultureInfo.InvariantCulture) + " " + a.Subject?.Replace("\n", " ")
                            + (a.Color == Color.Green ? " {green}" : a.Color == Color.Gray ? " {gray}" : a.Color.IsDefault ? "" : " {" + a.Color + "}"))) : "");
                case TextCell tc: return "row: " + Text(tc);
                case Cell c: return "row: " + Text(c) + (HasActionableInside(c) ? "" : Pictures(c));
                case Image img: return img.Source == null ? null : "Image: " + Source(img.Source);
                default: return Tappable(e) ? "tap: " + Text(e) : null;
            }
        }

        // The pictures of a row that is shown as one line (status icons, marks), after its texts.
        static string Pictures(Element e)
        {
            var names = Images(e).Select(i => Source(i.Source)).ToList();
            return names.Count == 0 ? "" : "  {" + string.Join(", ", names) + "}";
        }

        static IEnumerable<Image> Images(Element e) => All(e).OfType<Image>().Where(i => i.Source != null);

        static IEnumerable<Element> All(Element e) => XHost.VisibleChildren(e).SelectMany(c => new[] { c }.Concat(All(c)));

        static string Source(ImageSource s) => s is FileImageSource f ? f.File : s is UriImageSource u ? u.Uri?.ToString() : "(picture)";

        #endregion
    }
}
