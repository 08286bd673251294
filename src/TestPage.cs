/*
 * Builds a dashboard page in code. A welcome header sits above three rows of icon tiles, and each
 * tile is an image over a caption made by Getdashboardicon. Every tile carries a
 * TapGestureRecognizer whose CommandParameter repeats the tile's caption. The tile rows are nested
 * in vertical stacks placed in the second row of a one-column Grid, below the header. On WinPhone
 * a title bar is inserted above everything. The constructor catches all exceptions, so a failure
 * leaves Content unset.
 */
using DraveTo.Core.Infras;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using System;
using System.Linq;
using Xamarin.Forms;
namespace DraveTo
{
    public class TestPage : ContentPage
    {
        Label label;
        public TestPage()
        {
            try
            {
                CalrarelLabel WelcomeName = new CalrarelLabel(NamedSize.Medium, $"Welcome ", false, false, true, Align.Left)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap
                };

                // Wraps the header label with 5 units of horizontal padding and 10 of vertical
                // padding, aligned to the top of its grid cell.
                var headerView = new CalrarelVerticalStackContent(WelcomeName)
                {
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(5, 10)
                };
                CalrarelImage UnReadMessageCountImage = new CalrarelImage("_ic_message_counter.png");
                CalrarelLabel UnReadMessageCount = new CalrarelLabel(NamedSize.Micro, $"", false, false, false, Align.Left);

                // Each tile is 110 by 110 (see Getdashboardicon). The CommandParameter string is
                // what a tap handler receives to tell the tiles apart.
                StackLayout client = Getdashboardicon("ic_client_dashboard.png", "Clients");
                var clientsTap = new TapGestureRecognizer();
                clientsTap.CommandParameter = "Clients";
                client.GestureRecognizers.Add(clientsTap);

                StackLayout schedule = Getdashboardicon("ic_schedule_dashboard.png", "Schedules");
                var schedulesTap = new TapGestureRecognizer();
                schedulesTap.CommandParameter = "Schedules";
                schedule.GestureRecognizers.Add(schedulesTap);

                StackLayout message = Getdashboardicon("ic_message_dashboard.png", "Messages");
                var messagesTap = new TapGestureRecognizer();
                messagesTap.CommandParameter = "Messages";
                message.GestureRecognizers.Add(messagesTap);
                // Wraps the message tile in an AbsoluteLayout so that overlays can be placed over
                // it with proportional bounds.
                AbsoluteLayout mainNotification = new AbsoluteLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                AbsoluteLayout.SetLayoutFlags(message, AbsoluteLayoutFlags.All);
                // Flags All with bounds (0, 0, 1, 1) stretch the message tile over the whole
                // AbsoluteLayout.
                AbsoluteLayout.SetLayoutBounds(message, new Rectangle(0, 0, 1, 1));

                AbsoluteLayout.SetLayoutFlags(UnReadMessageCountImage, AbsoluteLayoutFlags.PositionProportional);
                // With PositionProportional, 0.83 and 0.22 are fractions of the free space (layout
                // size minus child size), which puts the image near the top right; AutoSize keeps
                // its natural size.
                AbsoluteLayout.SetLayoutBounds(UnReadMessageCountImage, new Rectangle(0.83, 0.22, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                AbsoluteLayout.SetLayoutFlags(UnReadMessageCount, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(UnReadMessageCount, new Rectangle(0.80, 0.25, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                mainNotification.Children.Add(message);


                StackLayout settings = Getdashboardicon("ic_settings_dashboard.png", "Settings");
                var settingsTap = new TapGestureRecognizer();
                settingsTap.CommandParameter = "Settings";
                settings.GestureRecognizers.Add(settingsTap);

                // A second Clients tile is a separate view, because one view cannot sit in two
                // parents.
                StackLayout secondRowClients = Getdashboardicon("ic_client_dashboard.png", "Clients");
                var secondRowClientsTap = new TapGestureRecognizer();
                secondRowClientsTap.CommandParameter = "Clients";
                secondRowClients.GestureRecognizers.Add(secondRowClientsTap);

                // Rows: Clients and Schedules first, a lone Clients tile second, then the message
                // area and Settings, with 10 units between tiles.
                var dashBoardFirstRow = new CalrarelHorizontalStackContent(client, schedule)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 10,
                    Padding = 0
                };

                var dashBoardSecondRow = new CalrarelHorizontalStackContent(secondRowClients)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 10,
                    Padding =  0
                };
                var dashBoardThirdRow = new CalrarelHorizontalStackContent(mainNotification, settings)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 10,
                    Padding =  0
                };

                // Stacks the three rows top to bottom; the outer dashBoardstack centres this block
                // vertically in its cell.
                var dashBoard = new CalrarelVerticalStackContent(dashBoardFirstRow, dashBoardSecondRow, dashBoardThirdRow)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 10,
                    Padding =  0
                };

                var dashBoardstack = new CalrarelVerticalStackContent(dashBoard)
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 0
                };

                // One star column. Row 0 is Auto and sized to the header, and row 1 is star and
                // takes the remaining height for the tiles.
                Grid mainDashBoard = new Grid()
                {
                    ColumnSpacing = 5,
                    RowSpacing = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };


                mainDashBoard.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                mainDashBoard.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                mainDashBoard.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                mainDashBoard.Children.Add(headerView, 0, 0);
                mainDashBoard.Children.Add(dashBoardstack, 0, 1);


                var finalStackView = new CalrarelVerticalStackContent(mainDashBoard)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 5
                };
                //To open Windows Tile title bar
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    // Index 0 puts the title bar above the grid.
                    finalStackView.Children.Insert(0, new calrarelWindowTitle("BrareMex"));
                }

                Content = finalStackView;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Stacks the icon image over a centred caption in the theme's dark colour, requesting 110
        /// by 110. It returns null if building the tile throws.
        /// </summary>
        private StackLayout Getdashboardicon(string imageFile, string name)
        {
            try
            {
                CalrarelImage iconImage = new CalrarelImage(imageFile);
                var iconLabel = new CalrarelLabel(NamedSize.Small, name);
                iconLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;

                iconLabel.TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor();
                var iconTile = new CalrarelVerticalStackContent(iconImage, iconLabel)
                {
                    HeightRequest = 110,
                    WidthRequest = 110,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(5, 10),
                };
                // Replaces the 5/10 padding set in the initializer with 20 on every side, so the
                // initializer value does not take effect.
                iconTile.Padding = 20;
                return iconTile;
            }
            catch (Exception)
            {

                return null;
            }
        }
    }
}
