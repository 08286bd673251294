// Stand-in for Mono.Android: Android.Widget (TextView, EditText, CheckBox, RadioButton, RadioGroup, LinearLayout, Toast).
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }

    public class TextView : View
    {
        string text = "";
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }

        // Setting Text runs the input filters and raises TextChanged, as setText does.
        public string Text
        {
            get => text;
            set
            {
                string next = value ?? "";
                foreach (var f in filters) next = f.Filter(next);
                string before = text;
                text = next;
                TextChanged?.Invoke(this, new TextChangedEventArgs(next, 0, before.Length, next.Length));
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public ImeAction ImeOptions { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public Color? TextColor { get; private set; }
        public ColorStateList TextColors { get; private set; }
        public Color? LinkTextColor { get; private set; }
        public int TextAppearance { get; private set; }
        public int Lines { get; private set; }
        public bool SingleLine { get; private set; }

        /// <summary>
        /// Setting one colour clears TextColors to null; Android's TextView instead wraps the
        /// colour in a ColorStateList that TextColors then returns.
        /// </summary>
        public void SetTextColor(Color color) { TextColor = color; TextColors = null; }
        public void SetTextColor(ColorStateList colors) { TextColors = colors; TextColor = null; }
        public void SetLinkTextColor(Color color) => LinkTextColor = color;
        public void SetTextAppearance(Context context, int resId) => TextAppearance = resId;
        public void SetLines(int lines) => Lines = lines;
        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;
        public void SetFilters(IInputFilter[] filters) => this.filters = filters ?? new IInputFilter[0];
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public int SelectionStart { get; private set; }
        public void SetSelection(int index)
        {
            // Throws IndexOutOfRangeException, where Android throws IndexOutOfBoundsException.
            if (index < 0 || index > Text.Length) throw new IndexOutOfRangeException("setSelection " + index + " out of range");
            SelectionStart = index;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked, broadcasting;

        public CompoundButton(Context context) : base(context) { }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (broadcasting) return; // set from a listener: Android does not notify again
                broadcasting = true;
                try
                {
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                    OnCheckedChanged();
                }
                finally { broadcasting = false; }
            }
        }

        public Drawable ButtonDrawable { get; private set; }
        public void SetButtonDrawable(Drawable drawable) => ButtonDrawable = drawable;

        public virtual void Toggle() => Checked = !Checked;
        internal virtual void OnCheckedChanged() { }

        public override bool PerformClick()
        {
            // A disabled button is neither toggled nor clicked here; Android's CompoundButton
            // toggles and runs its click listener even when disabled, since only touches are
            // blocked.
            if (!Enabled) return false;
            Toggle();
            return base.PerformClick();
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        // A radio button is only checked by a tap, never unchecked.
        public override void Toggle() { if (!Checked) Checked = true; }

        internal override void OnCheckedChanged() => (Parent as RadioGroup)?.ChildCheckedChanged(this);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
        }
    }

    public class RadioGroup : LinearLayout
    {
        bool protectFromCheckedChange;

        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height, weight) { }
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public int CheckedRadioButtonId { get; private set; } = NoId;

        public override void AddView(View child, int index)
        {
            if (child is RadioButton rb)
            {
                if (rb.Id == NoId) rb.Id = GenerateViewId();
                if (rb.Checked)
                {
                    protectFromCheckedChange = true;
                    if (CheckedRadioButtonId != NoId) SetCheckedStateForView(CheckedRadioButtonId, false);
                    protectFromCheckedChange = false;
                    SetCheckedId(rb.Id);
                }
            }
            base.AddView(child, index);
        }

        public void Check(int id)
        {
            if (id != NoId && id == CheckedRadioButtonId) return;
            if (CheckedRadioButtonId != NoId) SetCheckedStateForView(CheckedRadioButtonId, false);
            if (id != NoId) SetCheckedStateForView(id, true);
            SetCheckedId(id);
        }

        internal void ChildCheckedChanged(RadioButton button)
        {
            if (protectFromCheckedChange || !button.Checked) return;
            protectFromCheckedChange = true;
            if (CheckedRadioButtonId != NoId && CheckedRadioButtonId != button.Id) SetCheckedStateForView(CheckedRadioButtonId, false);
            protectFromCheckedChange = false;
            SetCheckedId(button.Id);
        }

        void SetCheckedStateForView(int id, bool isChecked)
        {
            if (FindViewById<RadioButton>(id) is RadioButton rb)
            {
                bool wasProtected = protectFromCheckedChange;
                protectFromCheckedChange = true;
                rb.Checked = isChecked;
                protectFromCheckedChange = wasProtected;
            }
        }

        void SetCheckedId(int id)
        {
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }
    }

    public class Toast
    {
        Toast(Context context, string text, ToastLength duration) { Text = text; Duration = duration; }
        public string Text { get; }
        public ToastLength Duration { get; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
        public void Show() => StandInHost.Record(new HostEvent(HostEventKind.Toast) { Text = Text });
    }
}
