/*
 * Shows a static terms and conditions screen with a centred header, a separator, a fixed wrapped
 * description and a Close button. The Close handler calls Navigation.PopModalAsync, so the page is
 * meant to be shown modally.
 */
using System;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using System.Net.Http;
using Newtonsoft.Json;
using DraveTo.Core.Infras;
using DraveTo.Core.Utility;

namespace DraveTo.Views.Helps
{
    public class TermsConditionPage : DraveTo.Forms.Views.BaseView
    {
        #region Constructor
        public TermsConditionPage()
        {
            // An empty catch discards any exception raised while building the page. Unlike the
            // other pages, it makes no ProcessExceptionMessage call.
            try
            {
                CalrarelLabel lblHeader = new CalrarelLabel(NamedSize.Medium, "Terms & Conditions");
                lblHeader.HorizontalOptions = LayoutOptions.CenterAndExpand;
                var top = new CalrarelHorizontalStackContent(lblHeader);
                CalrarelLabel lblText = new CalrarelLabel(NamedSize.Small, "BrareMex mobile allows Caregivers to keep track of their Schedules, Clients to whom they are scheduled, "
                    + "Client information and to Check In/Check Out the Schedules over Mobile devices. "
                    + "In order to use this App, Caregiver must register the device with their BrareMex account.");
                lblText.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lblText.LineBreakMode = LineBreakMode.WordWrap;
                Button btnClose = new CalrarelButtonFixedWidth("Close", 200);
                // EndAndExpand pushes the 200-wide Close button to the bottom of the vertical
                // stack, below the text.
                btnClose.VerticalOptions =  LayoutOptions.EndAndExpand;
                Content = new CalrarelVerticalStackContent(top, new CalrarelSeparator(StackOrientation.Horizontal, IsDark: false), lblText, btnClose);
                btnClose.Clicked += async (s, e) =>
                {
                    await Navigation.PopModalAsync();
                };
            }
            catch { }

        }
        #endregion
    }
}
