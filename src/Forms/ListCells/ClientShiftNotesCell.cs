/*
 * Builds one shift-note row for a list. A top line pairs a bold day label on the left with a time
 * label on the right, and a wrapping description label sits beneath them. The text comes from
 * bindings to ShiftNotesOnlyDay, ShiftNotesTime and ShiftNoteDesc on the row's BindingContext. The
 * white content stack is wrapped in a light-gray stack whose padding frames it, with a deeper gap
 * at the bottom.
 */
using System;
using DraveTo.Core.Models.DataModels;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Infras;
using System.Diagnostics.CodeAnalysis;

namespace DraveTo.Forms.ListCells
{

    public class ClientShiftNotesCell : ViewCell
    {
       
        public ClientShiftNotesCell()
        {
            // Any exception while the layout is built is caught and dropped without being
            // rethrown, and the cell's View is then never assigned.
            try
            {
                var noteDay = new CalrarelLabel(NamedSize.Large, "")
                {
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 16,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                };

                noteDay.SetBinding(Label.TextProperty, new Binding("ShiftNotesOnlyDay"));
                // Replaces the CenterAndExpand set in the initializer, so the day stays at the
                // start of its row.
                noteDay.HorizontalOptions = LayoutOptions.Start;

                var noteTime = new CalrarelLabel(NamedSize.Medium, "", false, false, true, Align.Left)
                {
                    TextColor = Color.Black,
                    FontSize = 14
                };
                noteTime.SetBinding(Label.TextProperty, new Binding("ShiftNotesTime"));
                noteTime.HorizontalOptions = LayoutOptions.End;

                var noteDateTimeRow = new CalrarelHorizontalStackContent(noteDay, noteTime)
                {
                    Spacing = 8,
                    Padding = new Thickness(5, 5, 5, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                };
                // Gray and 12-point, the description reads as secondary to the black day and time
                // line above it.
                var noteDetails = new CalrarelLabel(NamedSize.Medium, "", false, false, true, Align.Left)
                {
                    TextColor = Color.Gray,
                    FontSize = 12
                };
                noteDetails.SetBinding(Label.TextProperty, new Binding("ShiftNoteDesc"));
                noteDetails.HorizontalOptions = LayoutOptions.StartAndExpand;
                noteDetails.VerticalOptions = LayoutOptions.StartAndExpand;
                // WordWrap spreads a long description over several lines instead of cutting it
                // off.
                noteDetails.LineBreakMode = LineBreakMode.WordWrap;

                var cellContent = new CalrarelVerticalStackContent()
                {
                    Padding = new Thickness(5, 3, 5, 1),
                    Spacing = 2,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.White,
                };

                cellContent.Children.Add(noteDateTimeRow);
                cellContent.Children.Add(noteDetails);

          
                // The same 3,3,3,8 padding is passed for every platform, so the gray shows as a
                // thin frame with an 8-unit strip under each note.
                var outerStack = new CalrarelHorizontalStackContent(cellContent)
                {
                    Spacing = 12,
                    Padding = Device.OnPlatform(new Thickness(3, 3, 3, 8), new Thickness(3, 3, 3, 8), new Thickness(3, 3, 3, 8)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.LightGray,
                };

                ForceUpdateSize();

                View = outerStack;
            }
            catch (Exception)
            {
               
            }
        }
    }
}
