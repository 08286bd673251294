/*
 * Shows a read-only address notes screen: a card with the address type on one row, a grey NOTES
 * header and the notes text in a scroll view, with a Close button strip beneath the card. The
 * constructor sets the title and builds the whole layout once. Tapping Close pops the page, and an
 * IsBusy guard stops repeated taps from starting a second pop.
 */
using System;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.Infras;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Utility;

namespace DraveTo.Views.Clients
{
    public class ClientAddressNote : DraveTo.Forms.Views.BaseView
    {
        #region Constructor
        public ClientAddressNote()
        {
            try
            {
                Title = "Address Notes";
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("MessageDetailsPage", "Constructor", ex);

            }
        }
        #endregion

        #region Methods

        public void Initialize()
        {

            try
            {
                CalrarelLabel lblAddressType = new CalrarelLabel(NamedSize.Small, "Address Type- ");
                lblAddressType.VerticalOptions = LayoutOptions.CenterAndExpand;
                // The caption beside this label uses literal text. This value label instead passes
                // the field name ADDRESS_TYPE with isProperty set, and CalrarelLabel decides how
                // that name becomes the displayed text.
                CalrarelLabel txtAddressType = new CalrarelLabel(NamedSize.Small, "ADDRESS_TYPE", isProperty: true, isBold: true) { TextColor = Color.FromHex("#3A75B5") };
                txtAddressType.VerticalOptions = LayoutOptions.CenterAndExpand;
                var AddressTypeConainer = new CalrarelHorizontalStackContent(lblAddressType, txtAddressType) { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.StartAndExpand, Spacing = 0 };
                CalrarelLabel lblNotes = new CalrarelLabel(NamedSize.Small, "NOTES");
                lblNotes.TextColor = Color.Gray;
                lblNotes.VerticalOptions = LayoutOptions.CenterAndExpand;
                // Word wrap inside the scroll view below lets long notes run onto several lines
                // and be scrolled within the card.
                CalrarelLabel txtNotes = new CalrarelLabel(NamedSize.Small, "NOTES", isProperty: true, isBold: true) { FontSize = 15 };
                txtNotes.LineBreakMode = LineBreakMode.WordWrap;
                var NotesHeader = new CalrarelHorizontalStackContent(lblNotes) { VerticalOptions = LayoutOptions.StartAndExpand, BackgroundColor = Color.FromHex("#F5F5F5") };
                var NotesContent = new CalrarelScrollView(new CalrarelVerticalStackContent(txtNotes) { VerticalOptions = LayoutOptions.Start });
                var content = new CalrarelVerticalStackContent(AddressTypeConainer, NotesHeader, NotesContent) { Padding = new Thickness(0), Spacing = 3, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.StartAndExpand };
                var CardView = new CalrarelCardView(content) { VerticalOptions = LayoutOptions.StartAndExpand };

                CalrarelButtonFixedWidth btnCancel = new CalrarelButtonFixedWidth("Close", 0);
                btnCancel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btnCancel.VerticalOptions = LayoutOptions.CenterAndExpand;
                btnCancel.Clicked += btnCancel_Clicked;
                // End alignment keeps the Close strip below the card at the bottom of the root
                // stack. Its white background sets it apart from the grey root padding.
                var lytbtnCancel = new CalrarelHorizontalStackContent(btnCancel) { VerticalOptions = LayoutOptions.End, Padding = new Thickness(2), HorizontalOptions = LayoutOptions.FillAndExpand,BackgroundColor=Color.White };
                var rootLayout = new CalrarelVerticalStackContent(CardView, lytbtnCancel) { Padding = new Thickness(4, 4, 4, 2), Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#F5F5F5")};


                Content = rootLayout;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("MessageSentPage", "Initialize", ex);
            }
        }
        #endregion

        #region Events
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Guards against double taps: while a pop is in progress, a second click returns
                // at once, so only one PopAsync runs.
                if (IsBusy)
                    return;
                IsBusy = true;
                await PopAsync(false);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clears the flag on failure as well. Without this, every later Close tap would
                // return early and the page could not be left.
                IsBusy = false;
                ProcessExceptionMessage("MessageSentPage", "btnCancel_Clicked", ex);
            }

        }
        #endregion
    }
}
