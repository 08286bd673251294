/*
 * Defines list cells and a template selector whose rows share one card layout: a padded horizontal
 * content stack fills an AbsoluteLayout, a 40×40 icon is overlaid near its left edge, and the
 * whole is wrapped in a rounded CalrarelCardView and an outer stack. UserAccountListCell shows a
 * fixed user icon, a user name and a company bound from a UserItem, plus an arrow image.
 * VitalDataTemplateSelector hands the list VitalCell for a VitalsItems with a non-blank
 * Vitalvalue, or VitalCellWithBlankData, which shows a red "Add" label in place of date and value.
 * Each constructor builds its tree inside a try block; if anything throws, View is left
 * unassigned, and only the two vital cells log the exception.
 */
using System;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.Models.DataModels;
using System.Linq;
using DraveTo.Core.Infras;
using DraveTo.Forms.Helpers;

namespace DraveTo.Forms.ListCells
{
    public class UserAccountListCell : ViewCell
    {
        public UserAccountListCell()
        {
            // Any exception during construction is caught and dropped with nothing logged; if it
            // happens before the last step, View is never assigned.
            try
            {
                {
                    var userIcon = new Image { Aspect = Aspect.AspectFit, HeightRequest = 40, WidthRequest = 40 };
                    // A fixed image loaded by file name, so every row shows the same icon whatever
                    // user it is bound to.
                    userIcon.Source = ImageSource.FromFile("_ic_user_login.png");

                    var userNameLabel = new CalrarelLabel(NamedSize.Medium, "", false, false, true, Align.Left)
                    {
                        FontSize = 15,
                    };

                    // Bound to UserName of the UserItem the list sets as binding context; the
                    // company label below binds Companyname the same way.
                    userNameLabel.SetBinding<UserItem>(Label.TextProperty, vm => vm.UserName);
                    userNameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;

                    var companyLabel = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
                    {
                        TextColor = Color.Gray,
                        FontSize = 11,
                    };



                    companyLabel.SetBinding<UserItem>(Label.TextProperty, vm => vm.Companyname);
                    companyLabel.HorizontalOptions = LayoutOptions.StartAndExpand;


                    var bottomRowOrg =
                        new StackLayout
                        {
                            Spacing = 3,
                            Orientation = StackOrientation.Vertical,
                            Children =
                            {
                                companyLabel
                            },


                            VerticalOptions = LayoutOptions.End
                        };


                    // Name above company; this is the stack placed in the row, with 10 units of
                    // left padding between the text and the area kept free for the icon.
                    var leftSideofImageStackBottom = new StackLayout
                    {
                        Padding = new Thickness(10, 0, 0, 1),
                        Spacing = 2,

                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            userNameLabel, companyLabel
                        }

                    };

                    // Assigning a string to Source uses the implicit string-to-ImageSource
                    // conversion, which treats this value as a file name; the image is 12 units
                    // high and pinned to the end of the row.
                    var img = new Image
                    {
                        Source = "_ic_next_right.png",
                        HorizontalOptions = LayoutOptions.End,
                        HeightRequest = 12
                    };

                    // The 50-unit left padding keeps the text clear of the 40-unit-wide icon
                    // overlaid later, because the AbsoluteLayout places the icon over the content
                    // without pushing it aside.
                    var containerStackbottom = new CalrarelHorizontalStackContent(leftSideofImageStackBottom, img)
                    {
                        Spacing = 8,
                        Padding = new Thickness(50d, 10d, 10d, 5d),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    // Device.OnPlatform takes the iOS, Android and Windows Phone values in that
                    // order, so the bottom padding here is 5 on iOS and 3 elsewhere.
                    var cardViewContentInnerContent = new CalrarelHorizontalStackContent(containerStackbottom)
                    {
                        Spacing = 12,
                        Padding = Device.OnPlatform(new Thickness(0d, 0d, 0d, 5d),
                        new Thickness(0d, 0d, 0d, 3d),
                        new Thickness(0d, 0d, 0d, 3d)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5")
                    };

                    var absoluteCardViewContainer = new AbsoluteLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(3d),
                    };

                    // With AbsoluteLayoutFlags.All the rectangle (0, 0, 1, 1) is read as
                    // proportions, so the content starts at the top-left corner and fills the full
                    // width and height.
                    absoluteCardViewContainer.Children.Add(
                        cardViewContentInnerContent,
                        new Rectangle(0, 0, 1, 1),
                        AbsoluteLayoutFlags.All
                    );



                    // Added after the content so it draws on top of it. Only the position is
                    // proportional: x = (layout width − icon width) × 0.02, so a 300-wide layout
                    // and a 40-wide icon put it at 5.2. The y position works the same way with
                    // 0.35, and AutoSize lets the image take its own requested size.
                    absoluteCardViewContainer.Children.Add(
                        userIcon,
                        new Rectangle(.02, .35, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                        AbsoluteLayoutFlags.PositionProportional
                    );

                    // Rounded card with 5-unit corners and the same light grey as the content
                    // stack, so the card and its content read as one surface.
                    var containercardviewcontent = new CalrarelCardView(absoluteCardViewContainer)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        CornerRadius = 5,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5"),
                        Padding = new Thickness(5d),
                    };

                    // All three platform values are equal, so the outer bottom padding is 8
                    // everywhere, and the theme-dark background shows in that gap below each card.
                    var cardViewContentInnerContentCards = new CalrarelHorizontalStackContent(containercardviewcontent)
                    {
                        Spacing = 12,
                        Padding = Device.OnPlatform(new Thickness(0d, 0d, 0d, 8d), new Thickness(0d, 0d, 0d, 8d), new Thickness(0d, 0d, 0d, 8d)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = BrareMexColor.ThemeDarkColor.ToFormsColor()
                    };



                    View = cardViewContentInnerContentCards;
                }


            }
            catch (Exception)
            {
            }


        }
    }


    /// <summary>
    /// Picks one of two templates per item. The item must be a VitalsItems: the direct cast throws
    /// for any other type, and a null item fails when Vitalvalue is read. If the chosen template
    /// property was never set, null is returned.
    /// </summary>
    public class VitalDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate VitalCell { get; set; }
        public DataTemplate VitalCellWithBlankData { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var vital = (VitalsItems)item;

            var data = vital.Vitalvalue;
            // Whitespace counts as blank, so a Vitalvalue of "  " gets the blank-data template
            // with its "Add" label.
            if (string.IsNullOrWhiteSpace(data))
            {
                return VitalCellWithBlankData;
            }
            else
            {
                return VitalCell;
            }
        }
    }

    public class VitalCell : ViewCell
    {
        public VitalCell()
        {


            try
            {
                {
                    var vitalIcon = new Image { Aspect = Aspect.AspectFit, HeightRequest = 40, WidthRequest = 40 };
                    // The icon comes from Vitalmenuitems through VitalImageConverter, one way, so
                    // each vital row can show its own picture, unlike the fixed icon in the user
                    // cell.
                    vitalIcon.SetBinding<VitalsItems>(Image.SourceProperty, vm => vm.Vitalmenuitems, BindingMode.OneWay, new VitalImageConverter());

                    // No SetBinding call follows for this label; its text comes only from the
                    // constructor arguments, and the second of them is true here while the other
                    // labels pass false.
                    var vitalNameLabel = new CalrarelLabel(NamedSize.Small, "Name", true, false, true, Align.Left)
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };



                    var dateAddedAt = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
                    {
                        TextColor = Color.Gray,
                        FontSize = 11,
                    };

                    // AddedOn is turned into display text by DateToTimeConverter rather than shown
                    // as a raw value.
                    dateAddedAt.SetBinding<VitalsItems>(Label.TextProperty, vm => vm.AddedOn, BindingMode.OneWay, new DateToTimeConverter());
                    dateAddedAt.HorizontalOptions = LayoutOptions.StartAndExpand;

                    var vitalvalue = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
                    {
                        TextColor = Color.Blue,
                    };

                    // Shows VitalvalueFormat, while the selector tests Vitalvalue; this cell is
                    // chosen only when Vitalvalue is not blank.
                    vitalvalue.SetBinding<VitalsItems>(Label.TextProperty, vm => vm.VitalvalueFormat, BindingMode.OneWay);
                    vitalvalue.HorizontalOptions = LayoutOptions.End;

                    var bottomRowOrg =
                        new StackLayout
                        {
                            Spacing = 3,
                            Orientation = StackOrientation.Vertical,
                            Children =
                            {
                                dateAddedAt
                            },
                            VerticalOptions = LayoutOptions.End
                        };


                    var leftSideofImageStackBottom = new StackLayout
                    {
                        Padding = new Thickness(10, 0, 0, 1),
                        Spacing = 2,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            vitalNameLabel, dateAddedAt
                        }

                    };



                    // The same 50-unit left padding as the user cell leaves room for the overlaid
                    // icon; the value label is pinned to the right end.
                    var containerStackbottom = new CalrarelHorizontalStackContent(leftSideofImageStackBottom, vitalvalue)
                    {
                        Spacing = 8,
                        Padding = new Thickness(50d, 10d, 10d, 5d),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    var cardViewContentInnerContent = new CalrarelHorizontalStackContent(containerStackbottom)
                    {
                        Spacing = 12,
                        Padding = Device.OnPlatform(new Thickness(0d, 0d, 0d, 5d),
                        new Thickness(0d, 0d, 0d, 3d),
                        new Thickness(0d, 0d, 0d, 3d)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5")
                    };

                    var absoluteCardViewContainer = new AbsoluteLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(3d),

                    };

                    absoluteCardViewContainer.Children.Add(
                        cardViewContentInnerContent,
                        new Rectangle(0, 0, 1, 1),
                        AbsoluteLayoutFlags.All
                    );



                    // The icon is overlaid at the same proportional point as in
                    // UserAccountListCell and added second, so it draws above the content.
                    absoluteCardViewContainer.Children.Add(
                        vitalIcon,
                        new Rectangle(.02, .35, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                        AbsoluteLayoutFlags.PositionProportional
                    );

                    var containercardviewcontent = new CalrarelCardView(absoluteCardViewContainer)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        CornerRadius = 5,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5"),
                        Padding = new Thickness(5d),
                    };



                    // Unlike the user cell, this outer stack adds 3 units on each side and has a
                    // white background, so the gap around the card is white rather than
                    // theme-coloured.
                    var cardViewContentInnerContentCards = new CalrarelHorizontalStackContent(containercardviewcontent)
                    {
                        Spacing = 12,
                        Padding = Device.OnPlatform(new Thickness(3, 0, 3, 8), new Thickness(3, 0, 3, 8), new Thickness(3, 0, 3, 8)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = Color.White
                    };



                    View = cardViewContentInnerContentCards;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged through Utils.WriteException and then swallowed; View
                // stays unassigned if the failure comes before it is set.
                Core.Utility.Utils.WriteException(ex);

            }
        }
    }

    /// <summary>
    /// Used by the selector for items with a blank Vitalvalue; it keeps the icon and name but
    /// replaces the date and value with a fixed red Add label.
    /// </summary>
    public class VitalCellWithBlankData : ViewCell
    {
        public VitalCellWithBlankData()
        {
            try
            {
                {
                    var vitalIcon = new Image { Aspect = Aspect.AspectFit, HeightRequest = 40, WidthRequest = 40 };
                    vitalIcon.SetBinding<VitalsItems>(Image.SourceProperty, vm => vm.Vitalmenuitems, BindingMode.OneWay, new VitalImageConverter());

                    var vitalNameLabel = new CalrarelLabel(NamedSize.Small, "Name", true, false, true, Align.Left)
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };

                  
                    // Holds only the name label and takes the padding and layout options that
                    // leftSideofImageStackBottom has in VitalCell, since this row has no date
                    // line.
                    var bottomRowOrg =
                        new StackLayout
                        {
                            Spacing = 2,
                            Padding = new Thickness(10, 0, 0, 1),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                vitalNameLabel
                            }
                        };

                    var annotationlabel = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
                    {
                        TextColor = Color.Red
                    }; 
                    annotationlabel.HorizontalOptions = LayoutOptions.End;
                    // Fixed text set directly, not bound, so every blank row shows the same
                    // prompt.
                    annotationlabel.Text = "Add";


                    // The name stack sits on the left and the Add label at the end, with the same
                    // 50-unit left margin for the icon.
                    var containerStackbottom = new CalrarelHorizontalStackContent(bottomRowOrg, annotationlabel)
                    {
                        Spacing = 8,
                        Padding = new Thickness(50d, 10d, 10d, 5d),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    var cardViewContentInnerContent = new CalrarelHorizontalStackContent(containerStackbottom)
                    {
                        Spacing = 12,
                        Padding = Device.OnPlatform(new Thickness(0d, 0d, 0d, 5d),
                        new Thickness(0d, 0d, 0d, 3d),
                        new Thickness(0d, 0d, 0d, 3d)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5")
                    };

                    var absoluteCardViewContainer = new AbsoluteLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(3d),

                    };

                    absoluteCardViewContainer.Children.Add(
                        cardViewContentInnerContent,
                        new Rectangle(0, 0, 1, 1),
                        AbsoluteLayoutFlags.All
                    );



                    absoluteCardViewContainer.Children.Add(
                        vitalIcon,
                        new Rectangle(.02, .35, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                        AbsoluteLayoutFlags.PositionProportional
                    );

                    var containercardviewcontent = new CalrarelCardView(absoluteCardViewContainer)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        CornerRadius = 5,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5"),
                        Padding = new Thickness(5d),
                    };



                    // The same outer stack as VitalCell, so both templates give rows with matching
                    // outer padding and background in one list.
                    var cardViewContentInnerContentCards = new CalrarelHorizontalStackContent(containercardviewcontent)
                    {
                        Spacing = 12,
                        Padding = Device.OnPlatform(new Thickness(3, 0, 3, 8), new Thickness(3, 0, 3, 8), new Thickness(3, 0, 3, 8)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        BackgroundColor = Color.White
                    };



                    View = cardViewContentInnerContentCards;
                }
            }
            catch (Exception ex)
            {
                // Same handling as VitalCell: the exception is logged, and View is left unassigned
                // if the failure came before it was set.
                Core.Utility.Utils.WriteException(ex);

            }
        }
    }
}
