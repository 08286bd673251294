/*
 * Renders BrareMexRadioButton as a native Android RadioButton bound to one enum value: EnumParam
 * names that value and EnumSource holds the current selection. The button is kept checked when
 * EnumSource's name equals EnumParam. A tap writes the parsed EnumParam back to EnumSource, a long
 * press on the checked button resets EnumSource to its None member, and property changes push
 * EnumSource, IsEnabled and IsVisible to the native view.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DraveTo.Forms.CustomControls;
using DraveTo.Droid.NativeRenderers;
using Android.Widget;
using System.Drawing;
using Xamarin.Forms.Internals;
using Plugin.Media;
using Android.Content;
using Android.OS;
using Android.Runtime;
[assembly: ExportRenderer(typeof(BrareMexRadioButton), typeof(BrareMexRadioButtonRenderer))]

namespace DraveTo.Droid.NativeRenderers
{
    internal class BrareMexRadioButtonRenderer : ViewRenderer<BrareMexRadioButton, global::Android.Widget.RadioButton>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<BrareMexRadioButton> e)
        {
            try
            {


                base.OnElementChanged(e);
                // A null new element means the renderer is detaching, so no setup runs.
                if (e.NewElement == null)
                    return;
                // The native RadioButton is created only on first attachment and reused after
                // that.
                if (e.OldElement == null)
                    SetNativeControl(new global::Android.Widget.RadioButton(this.Context));

                Control.Text = Element.Text;
                Control.Typeface = Element.Font.ToTypeface();

                if (Element.EnumSource != null)
                    Control.Checked = (Element.EnumSource.ToString() == Element.EnumParam);

                Control.Click += (s, arg) =>
                {
                    try
                    {
                        if (Element.EnumSource != null && !String.IsNullOrEmpty(Element.EnumParam))
                        {
                            // Parses into EnumSource's runtime enum type, so the new value always
                            // has the same type as the old one; a name that is not a member
                            // throws.
                            Element.EnumSource = Enum.Parse(Element.EnumSource.GetType(), Element.EnumParam, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                };

                // a long click on the checked radio button resets the value to None.
                Control.LongClick += (s, arg) =>
                {
                    try
                    {
                        if (Control.Checked)
                        {
                            if (Element.EnumSource != null)
                            {

                                // Enum.Parse throws when the enum has no member named None in any
                                // casing, so a long press works only on enums that have one.
                                var resEnum = Enum.Parse(Element.EnumSource.GetType(), "None", true);
                                if (resEnum != null)
                                    Element.EnumSource = resEnum;


                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                };

                // Forces the native toggle back to the bound state; setting an unchanged value
                // raises no further event, so this settles after one pass.
                Control.CheckedChange += (s, arg) =>
                {
                    try
                    {
                        if (Control != null)
                            Control.Checked = (Element.EnumSource?.ToString() == Element.EnumParam);
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                };
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                base.OnElementPropertyChanged(sender, e);
                if (Element != null)
                {
                    if (e.PropertyName == BrareMexRadioButton.EnumSourceProperty.PropertyName)
                    {
                        // A null EnumSource leaves the native checked state unchanged.
                        if (Element.EnumSource != null)

                            if (Control != null)
                                Control.Checked = (Element.EnumSource.ToString() == Element.EnumParam);
                    }
                    else if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
                    {
                        if (Control != null)
                            Control.Enabled = Element.IsEnabled;
                    }

                    else if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
                    {
                        // Hidden maps to Invisible, which keeps the button's layout space, rather
                        // than Gone.
                        if (Control != null)
                            Control.Visibility = Element.IsVisible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }


        }
    }
}
