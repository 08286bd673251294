/*
 * Renders a BrareMexSegmentControl on Android as a horizontal RadioGroup with one RadioButton for
 * each entry in SegmentNames. It keeps the group's checked button and the element's
 * SelectedSegmentIndex in step in both directions. OnElementChanged builds the buttons, hooks
 * CheckedChange to write the checked child's position back to the element, and then calls
 * BindControl to check the button at the current index. OnElementPropertyChanged calls BindControl
 * again when SelectedSegmentIndex changes, and updates Visibility when IsVisible changes.
 */
using System;
using Android.Graphics;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using DraveTo.Droid;
using DraveTo.Forms.CustomControls;
[assembly: Xamarin.Forms.ExportRenderer(typeof(BrareMexSegmentControl), typeof(DordaRia.Droid.NativeRenderer.BrareMexSegmentControlRenderer))]
namespace DordaRia.Droid.NativeRenderer
{
    internal class BrareMexSegmentControlRenderer : ViewRenderer<BrareMexSegmentControl, RadioGroup>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<BrareMexSegmentControl> e)
        {
            try
            {
                base.OnElementChanged(e);
                // The native RadioGroup is created only when there was no previous element. When
                // the renderer is handed a new element, the existing control is kept and
                // configured again by the steps below.
                if (e.OldElement == null)
                {
                    SetNativeControl(new RadioGroup(Context));
                }

                Control.Orientation = Orientation.Horizontal;
                Control.LayoutParameters = new RadioGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
                Control.SetGravity(GravityFlags.Center);
                // Gone rather than Invisible, so a hidden control takes no layout space.
                Control.Visibility = Element.IsVisible ? ViewStates.Visible : ViewStates.Gone;

                // Two or more names get styled buttons of equal width. Exactly one name gets a
                // single button that is already checked. Zero names add no buttons.
                int numberOfSegments = Element.SegmentNames.Length;
                if (numberOfSegments > 1)
                {
                    for (int i = 0; i < numberOfSegments; i++)
                    {
                        RadioButton radioButton = new RadioButton(Context);
                        radioButton.SetPadding(1, 1, 1, 1);
                        // A width of 0 with weight 1 makes every button share the row width
                        // equally; with 4 segments each button gets a quarter.
                        radioButton.LayoutParameters = new RadioGroup.LayoutParams(0, LayoutParams.WrapContent, 1);
                        radioButton.SetMinimumHeight(50);
                        radioButton.SetTextAppearance(Context, Android.Resource.Attribute.TextAppearanceLargeInverse);
                        radioButton.SetTextColor(Resources.GetColorStateList(Resource.Color.control_segment_text));
                        radioButton.Gravity = GravityFlags.Center;
                        // An empty StateListDrawable replaces the radio circle, so only the text
                        // and background show.
                        radioButton.SetButtonDrawable(new Android.Graphics.Drawables.StateListDrawable());

                        // The ends get their own backgrounds. With 3 segments, index 0 is left, 1
                        // is center and 2 is right; with 2 segments there is no center button.
                        if (i == 0)
                            radioButton.SetBackgroundResource(Resource.Color.segment_checked_left);
                        else if (i == numberOfSegments - 1)
                            radioButton.SetBackgroundResource(Resource.Color.segment_checked_right);
                        else
                            radioButton.SetBackgroundResource(Resource.Color.segment_checked_center);
                        radioButton.Text = Element.SegmentNames[i];
                        Control.AddView(radioButton);
                    }
                }
                else if (numberOfSegments == 1)
                {
                    RadioButton radioButton = new RadioButton(Context);
                    radioButton.SetBackgroundResource(Resource.Color.segment_unchecked);
                    radioButton.SetButtonDrawable(new Android.Graphics.Drawables.StateListDrawable());
                    radioButton.Text = Element.SegmentNames[0];
                    radioButton.Checked = true;
                    Control.AddView(radioButton);
                }

                // Converts the checked view id into the child's 0-based position with
                // IndexOfChild, so SelectedSegmentIndex holds a position, never a view id.
                Control.CheckedChange += (object sender, RadioGroup.CheckedChangeEventArgs ev) =>
                {
                    try
                    {
                        RadioGroup radioGroup = sender as RadioGroup;
                        int radioButtonID = radioGroup.CheckedRadioButtonId;
                        RadioButton radioButton = radioGroup.FindViewById<RadioButton>(radioButtonID);
                        Element.SelectedSegmentIndex = radioGroup.IndexOfChild(radioButton);
                    }
                    catch (Exception ex)
                    {
                    }
                };
                // Runs after the handler is attached, so the initial check also passes through the
                // handler and writes the same position back to the element.
                BindControl();
            }
            catch (Exception ex)
            {
                // Setup errors are logged rather than propagated, so a failure leaves whatever
                // part of the control was already built.
                DraveTo.Core.Utility.Utils.WriteException(ex);
            }
        }
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                base.OnElementPropertyChanged(sender, e);
                if (Element != null)
                {
                    // Only SelectedSegmentIndex and IsVisible are acted on; other property changes
                    // go to the base class alone.
                    if (e.PropertyName == BrareMexSegmentControl.SelectedSegmentIndexProperty.PropertyName)
                    {
                        BindControl();
                    }
                    else if (e.PropertyName == BrareMexSegmentControl.IsVisibleProperty.PropertyName)
                    {
                        if (Control != null)
                        {
                            Control.Visibility = Element.IsVisible ? ViewStates.Visible : ViewStates.Gone;
                            Control.RefreshDrawableState();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Checks the child at SelectedSegmentIndex by its view id. RadioGroup gives an id to each
        /// child added without one. The index must lie in 0..ChildCount-1, because GetChildAt
        /// returns null outside that range and reading Id from null throws.
        /// </summary>
        private void BindControl()
        {
            // Property changes can arrive before the native control exists.
            if (Control == null) return;
            var children = Control.GetChildAt(Element.SelectedSegmentIndex);
            Control.Check(children.Id);
        }
    }
}
