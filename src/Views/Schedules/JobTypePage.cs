/*
 * Shows a client's job types in a list and hands the tapped one back to the scheduling page. The
 * constructor takes the list and an optional start date, start time and end time, and builds the
 * layout. Tapping an item with a JobCode copies that item and the stored date and times into
 * AddCDSSchedulePage's static fields, raises SetJobCode and pops this page. Tapping an item
 * without a JobCode only clears the selection.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using DraveTo.Core.ViewModels;
using DraveTo.Core.Utility;
using DraveTo.Forms.CustomControls;
using Color = Xamarin.Forms.Color;
using Xamarin.Forms.Internals;
using DraveTo.Forms.Views.Schedules;
using DraveTo.Core.Models.DataModels;

namespace DraveTo.Views.Schedules
{
    public class JobTypePage : Forms.Views.BaseView<CDSViewModel>
    {
        #region Properties
        public List<JObTypeItem> ClientJobTypeList { get; set; }
        /// <summary>
        /// Stored only so they can be written back unchanged to AddCDSSchedulePage when a job type
        /// is chosen.
        /// </summary>
        public DateTime? startdate { get; set; }
        public TimeSpan? starttime { get; set; }
        public TimeSpan? endtime { get; set; }

        #endregion Properties

        #region Constructors
        public JobTypePage(List<JObTypeItem> clientJobTypeList, DateTime? sdate, TimeSpan? stime, TimeSpan? etime)
        {
            Title = "Select Job type";
            ClientJobTypeList = clientJobTypeList;
            // Also given to the view model. The list's ItemsSource uses this page's copy, set just
            // above.
            ViewModel.ClientJobTypeList = clientJobTypeList;
            startdate = sdate;
            starttime = stime;
            endtime = etime;

            Initialize();
        }
        #endregion Constructors

        #region Events
        public delegate void SetJobCodeEventHandler(object source, EventArgs args);

        /// <summary>
        /// Raised after AddCDSSchedulePage's static fields are set and before the pop, so
        /// subscribers already see the new selection.
        /// </summary>
        public event SetJobCodeEventHandler SetJobCode;
        #endregion Events

        #region Methods
        private async void Initialize()
        {
            try
            {
                BrareMexLabel lblMsgContentData = new BrareMexLabel()
                {
                    TextColor = Color.Black,
                    FontSize = 22
                };
                lblMsgContentData.Text = "Client is not registered with any job type";
                // The text is fixed; only its visibility follows JobListDesc on CDSViewModel.
                lblMsgContentData.SetBinding(VisualElement.IsVisibleProperty, nameof(CDSViewModel.JobListDesc), mode: BindingMode.TwoWay);
                lblMsgContentData.LineBreakMode = LineBreakMode.WordWrap;

                // The template selector chooses between a job-type cell and a header cell for each
                // item.
                var JobTypeList = new ListView(ListViewCachingStrategy.RecycleElement)
                { HasUnevenRows = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ItemTemplate= new ListCells.JobTypeCellTemplateSelector { JobTypeCell = new DataTemplate(typeof(ListCells.JobTypeCell)), JobTypeCellHeader = new DataTemplate(typeof(ListCells.JobTypeHeaders)) },
                    SeparatorVisibility = SeparatorVisibility.None,
                    ItemsSource = ClientJobTypeList
                };

                JobTypeList.ItemTapped += JobTypeList_ItemTapped;
                if (Device.OS.Equals(TargetPlatform.WinPhone))
                {
                    // On Windows Phone, each item's HeaderName is used as the group short name.
                    JobTypeList.GroupShortNameBinding =new Xamarin.Forms.Binding(path: nameof(JObTypeItem.HeaderName));
                }
                var stkinnerLayout = new CalrarelVerticalStackContent(lblMsgContentData, JobTypeList);
                stkinnerLayout.VerticalOptions = LayoutOptions.Fill;
                stkinnerLayout.BackgroundColor = Color.White;
                Content = stkinnerLayout;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage(nameof(JobTypePage), "Initialize", ex);
            }
        }

        private async void JobTypeList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;

                ViewModel.IsBusy = true;
                var selecteditem = (JObTypeItem)e.Item;

                // An item with a null JobCode changes nothing and leaves the page open; only
                // IsBusy and the selection are reset.
                if (selecteditem.JobCode != null)
                {
                    AddCDSSchedulePage.SelectedJobDetails = selecteditem;
                    AddCDSSchedulePage.startDate = this.startdate;
                    AddCDSSchedulePage.starttime = this.starttime;
                    AddCDSSchedulePage.endtime = this.endtime;

                    this.OnSetJobCode();
                    await Navigation.PopAsync();
                }
                ViewModel.IsBusy = false;
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleListPage", "lstSchedule_ItemTapped", ex);
                ViewModel.IsBusy = false;
            }
        }
        #endregion Methods

        #region Delegate Functions
        /// <summary>
        /// Copies the event into a local before the null check, so a handler removed in between
        /// can't lead to a call on null.
        /// </summary>
        protected virtual void OnSetJobCode()
        {
            SetJobCodeEventHandler handler = SetJobCode;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion Delegate Functions
    }
}
