/*
 * Input pickers, decorations and layout containers built on the Xamarin.Forms base views. The
 * nullable date and time pickers each pair a bound picker with a transparent clear button in a
 * tight horizontal stack, and a click on the button sets the picker's nullable value to null. The
 * stack-layout family shares one base that can, on request, pass its IsEnabled state down to its
 * children. The content variants add their non-null views in the given order and differ only in
 * spacing, padding and vertical options.
 */
using DraveTo.Core.Infras;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    #region Pickers
    public class CalrarelItemPicker : Picker
    {
        /// <summary>
        /// Items are copied once at construction, and a null list leaves the picker empty. The
        /// binding targets SelectedIndex, so the bound property, or its converter, supplies an
        /// index into that list.
        /// </summary>
        public CalrarelItemPicker(IList<string> items, string propertyPath = "", IValueConverter converter=null, Object converterParameter=null):base()
        {
            HorizontalOptions = LayoutOptions.EndAndExpand;

            if (items != null)
            {
                foreach (var item in items)
                {
                    Items.Add(item);
                }
            }

            if(!string.IsNullOrEmpty(propertyPath))
            {
                // The converter and its parameter apply only together with a path; a converter
                // given without a path is ignored.
                if(converter != null)
                    SetBinding(SelectedIndexProperty, new Binding(propertyPath, converter: converter, converterParameter:converterParameter));
                else
                    SetBinding(SelectedIndexProperty, new Binding(propertyPath));
            }
        }
    }


    public class CalrarelDatePicker : BrareMexDatePicker
    {
        /// <summary>
        /// WidthRequest is always set, to 150 by default. The display value is handed to the base
        /// picker, and the date limits are applied only when they are supplied.
        /// </summary>
        public CalrarelDatePicker(string property, int width = 150, DateTime? minDate = null, DateTime? MaxDate = null, string displayValue = "- -/- -/- - - -")
        {
            WidthRequest = width;
            DisplayValue = displayValue;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            if (minDate != null) MinimumDate = minDate.Value;
            if (MaxDate != null) MaximumDate = MaxDate.Value;

            // The two-way binding to NullableDateProperty writes values set on the picker back to
            // the source property.
            if (!string.IsNullOrEmpty(property))
                SetBinding(BrareMexDatePicker.NullableDateProperty, new Binding(property, mode: BindingMode.TwoWay));
        }
    }

    public class CalrarelNullableDatePicker : CalrarelHorizontalStack
    {
        public CalrarelNullableDatePicker(string property, int width = 150, DateTime? minDate = null, DateTime? MaxDate = null, string displayValue = "- -/- -/- - - -"):base()
        {
            VerticalOptions = LayoutOptions.CenterAndExpand;
            HorizontalOptions = LayoutOptions.StartAndExpand;
            Padding = 0;
            Spacing = 0;
            // A height of 40 matches the clear button's height, so both share one row.
            HeightRequest = 40;

            //Nullable Date picker
            var pkr = new CalrarelDatePicker(property, width, minDate, MaxDate, displayValue);

            //Clear Button
            var btnClear = new CalrarelButtonTransparent("");
            btnClear.Image = "_ic_clear.png";
            btnClear.WidthRequest = 50;
            btnClear.HeightRequest = 40;
            // Clearing sets the nullable date to null, and any exception the setter throws is
            // caught and dropped inside the handler.
            btnClear.Clicked += delegate {
                try
                {
                    pkr.NullableDate = null;
                }
                catch (Exception)
                {
                }
            };

            Children.Add(pkr);
            Children.Add(btnClear);
        }
    }

    public class BrareMexPicker : BrareMexTimePicker
    {
        /// <summary>
        /// Without IsTimeSpanProperty the bound value passes through StringToNullableTimeConverter;
        /// with it the binding has no converter. The binding uses the default mode, not the
        /// explicit two-way mode of the date picker.
        /// </summary>
        public BrareMexPicker(string property, int width = 150, bool IsTimeSpanProperty = false, string displayValue = "00:00:00")
        {
            WidthRequest = width;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            DisplayValue = displayValue;

            if (!string.IsNullOrEmpty(property))
                SetBinding(BrareMexTimePicker.NullableTimeProperty, new Binding(property, converter: IsTimeSpanProperty ? null : new Helpers.StringToNullableTimeConverter()));
        }
    }

    public class CalrarelNullableTimePicker : CalrarelHorizontalStack
    {
        /// <summary>
        /// For IsTimeSpanProperty, TimeSpan Value converter will be removed
        /// </summary>
        public CalrarelNullableTimePicker(string property, int width = 150, bool IsTimeSpanProperty = false, string displayValue = "00:00:00")
        {
            VerticalOptions = LayoutOptions.CenterAndExpand;
            HorizontalOptions = LayoutOptions.StartAndExpand;
            Padding = 0;
            Spacing = 0;
            HeightRequest = 40;

            //Nullable Time picker
            var pkr = new BrareMexPicker(property, width, IsTimeSpanProperty, displayValue);

            //Clear Button
            var btnClear = new CalrarelButtonTransparent("✖");
            // Unlike the date variant, this clear button shows a text glyph and is 60 by 60,
            // taller than the stack's 40 HeightRequest.
            btnClear.WidthRequest = 60;
            btnClear.HeightRequest = 60;
            // Sets NullableTime to null and drops any exception, like the date picker's clear.
            btnClear.Clicked += delegate {
                try
                {
                    pkr.NullableTime = null;
                }
                catch (Exception)
                {
                }
            };

            Children.Add(pkr);
            Children.Add(btnClear);
        }
    }
    # endregion

    #region Decorations -- Separator & spacer
    public class CalrarelSeparator : BoxView
    {
        /// <summary>
        /// Background and Color share one value; IsDark changes only the thickness, 2 units instead
        /// of 1.
        /// </summary>
        public CalrarelSeparator(StackOrientation Orientation, bool IsDark = true)
        {
            BackgroundColor = Color.FromHex("#3A80AA");
            Color = Color.FromHex("#3A80AA");

            // A horizontal line stretches across its container and sets a height; a vertical one
            // stretches down and sets a width.
            if (Orientation == StackOrientation.Horizontal)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand;//used HorizontalOptions instead of WidthRequest (for landscape feature)
                if (IsDark)
                    HeightRequest = 2;
                else
                    HeightRequest = 1;
            }
            else
            {
                VerticalOptions = LayoutOptions.FillAndExpand;
                if (IsDark)
                    WidthRequest = 2;
                else
                    WidthRequest = 1;
            }
        }
    }

    public class CalrarelSpacer : ContentView
    {
        /// <summary>
        /// An empty view that reserves only height, 10 by default.
        /// </summary>
        public CalrarelSpacer(int height = 10)
        {
            HeightRequest = height;
        }
    }

    public class CalrarelImage : Image
    {
        public CalrarelImage() : base()
        {

        }
        public CalrarelImage(string imgPath="") : base()
        {
            // On Windows Phone the file name gets the Assets folder prefix, and elsewhere the name
            // is used as given. An empty path leaves Source unset.
            if (!string.IsNullOrEmpty(imgPath))
                if(Device.OS == TargetPlatform.WinPhone)
                {
                    Source = ImageSource.FromFile("//Assets/" + imgPath);
                }
                else
                    Source = ImageSource.FromFile(imgPath); 
        }
    }
    #endregion

    public class CalrarelCardView : Frame
    {
        /// <summary>
        /// The frame wraps one view, and a null view leaves Content empty. Device.OnPlatform takes
        /// its values in the order iOS, Android, Windows Phone, so only iOS gets the gray outline
        /// and only the other two get a shadow.
        /// </summary>
        public CalrarelCardView(View views):base()
        {
            Padding = 0;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.Transparent;
            BorderColor = Color.Transparent;
            OutlineColor = Device.OnPlatform((Color.FromHex("#DCDCDC")), Color.Transparent, Color.Transparent);
            HasShadow = Device.OnPlatform(false, true, true);

            if (views != null)
            {
                Content = views;
            }
        }
    }

    public class CalrarelBaseStackLayout:StackLayout
    {
        /// <summary>
        /// Only when AttachPropChanged is true does the layout watch its own property changes and
        /// cascade IsEnabled to its children; otherwise the children keep their own state.
        /// </summary>
        public CalrarelBaseStackLayout(bool AttachPropChanged):base()
        {
            if (AttachPropChanged)
                PropertyChanged += CalrarelBaseStackLayout_PropertyChanged;
        }

        public CalrarelBaseStackLayout(StackOrientation orientation, bool AttachPropChanged) : this(AttachPropChanged)
        {
            Orientation = orientation;
        }

        private void CalrarelBaseStackLayout_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                //Disable All child controls when main stackLayout disabled
                if (e.PropertyName == "IsEnabled")
                {
                    var _stackLayout = sender as StackLayout;

                    if (_stackLayout != null)
                    {
                        foreach (var item in _stackLayout.Children)
                        {
                            try
                            {
                                // For a ScrollView child the state goes to its content rather than
                                // the scroll view. Only direct children are visited; nested
                                // layouts cascade further only if they attach the handler
                                // themselves.
                                VisualElement view = item;
                                ScrollView itemView = (item as ScrollView);
                                if (itemView != null)
                                    view = itemView.Content;

                                view.IsEnabled = _stackLayout.IsEnabled;
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
    public class CalrarelHorizontalStack : CalrarelBaseStackLayout
    {
        public CalrarelHorizontalStack() : this(false) { }
        /// <summary>
        /// Fills horizontally and centers vertically. The parameterless form does not cascade
        /// IsEnabled.
        /// </summary>
        public CalrarelHorizontalStack(bool AttachPropChanged) : base(StackOrientation.Horizontal, AttachPropChanged)
        {
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Center;
        }
    }

    public class CalrarelVerticalStack : CalrarelBaseStackLayout
    {
        public CalrarelVerticalStack() : this(false) { }
        public CalrarelVerticalStack(bool AttachPropChanged) : base(StackOrientation.Vertical, AttachPropChanged)
        {
        }
    }

    public class CalrarelVerticalStackContent: CalrarelVerticalStack
    {
        public CalrarelVerticalStackContent(params View[] views) : this(false, views) { }
        public CalrarelVerticalStackContent(bool AttachPropChanged, params View[] views) : base(AttachPropChanged)
        {
            // Null entries are skipped, so optional views can be passed as null. Vertical content
            // uses spacing 5 and padding 10, 5, 10, 5.
            Spacing = 5;
            Padding = new Thickness(10, 5, 10, 5);
            VerticalOptions = LayoutOptions.StartAndExpand;

            foreach (var view in views)
            {
                if (view != null)
                    Children.Add(view);
            }
        }
    }

    public class CalrarelHorizontalStackContent : CalrarelHorizontalStack
    {
        public CalrarelHorizontalStackContent(params View[] views) : this(false, views) { }
        public CalrarelHorizontalStackContent(bool AttachPropChanged, params View[] views) : base(AttachPropChanged)
        {
            // The base already sets horizontal orientation. This variant spaces children 20 apart,
            // against 5 in the New variant.
            Orientation = StackOrientation.Horizontal;
            Spacing = 20;
            Padding = new Thickness(5, 5, 5, 5);
            VerticalOptions = LayoutOptions.FillAndExpand;

            foreach (var view in views)
            {
                if (view != null)
                    Children.Add(view);
            }
        }
    }

    public class CalrarelHorizontalStackContentNew : CalrarelHorizontalStack
    {
        public CalrarelHorizontalStackContentNew(params View[] views) : this(false, views) { }

        public CalrarelHorizontalStackContentNew(bool AttachPropChanged, params View[] views) : base(AttachPropChanged)
        {
            Orientation = StackOrientation.Horizontal;
            // Same as CalrarelHorizontalStackContent except that the spacing is 5 instead of 20.
            Spacing = 5;
            Padding = new Thickness(5, 5, 5, 5);
            VerticalOptions = LayoutOptions.FillAndExpand;

            foreach (var view in views)
            {
                if (view != null)
                    Children.Add(view);
            }
        }
    }

    public class CalrarelScrollView: ScrollView
    {
        public CalrarelScrollView(View view = null):base()
        {
            // Fills vertically; a null view leaves Content unset so it can be assigned later.
            VerticalOptions = LayoutOptions.FillAndExpand;
            if (view != null)
                Content = view;
        }
    }
}
