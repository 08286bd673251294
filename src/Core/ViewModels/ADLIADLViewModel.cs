/*
 * Loads ADL/IADL question items for one client and schedule from the schedule service. It groups
 * them into one row per section for a section list, filters the rows of a chosen section into a
 * details list, and posts the answered items back. Callers set CLIENT_NO and SCHEDULE_NO before
 * calling FetchADLIADL. That call fills the private item list that GetAdlSection,
 * GetAdlSectionDetails and SaveAdlIadl all read, so it has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;

namespace DraveTo.Core.ViewModels
{
    public class ADLIADLViewModel : BaseViewModel
    {
        private readonly IScheduleService _scheduleService;

        public ADLIADLViewModel(IScheduleService ScheduleService, INativeService nativeService, IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
        {
            try
            {
                _scheduleService = ScheduleService;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
        }

        public int SCHEDULE_NO { get; set; }
        public int CLIENT_NO { get; set; }
        public List<ADLIADLItems> AdlSectionlist { get; set; }
        public List<ADLIADLItems> AdlSectionDetailslist { get; set; }
        public ADLIADLItems SelectedAdl { get; set; }
        /// <summary>
        /// Full item set for the current client and schedule. It is null until FetchADLIADL
        /// succeeds and is replaced on each fetch.
        /// </summary>
        List<ADLIADLItems> _AdlIadlitems;
        public bool IsTaskSaveAlert { get; set; }

        /// <summary>
        /// Returns true once items are loaded and sections are rebuilt, or false after logging any
        /// exception. When no user parameters come back, the request goes out with its default
        /// company, client and schedule values.
        /// </summary>
        public async Task<bool> FetchADLIADL()
        {
            try
            {
                JUserParams user = await GetUserParameters();
                JGetADLIADLParam Param = new JGetADLIADLParam();
                if (user != null)
                {
                    Param.UserParams.CompanyId = user.CompanyId;
                    Param.ClientNo = CLIENT_NO;
                    Param.ScheduleNo = SCHEDULE_NO;
                }
                _AdlIadlitems = await _scheduleService.GetAdlIadlsDetails(Param);
                GetAdlSection();
                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }

        }
        /// <summary>
        /// Sends only items whose ADL_IADL_VALUES is non-zero, and each carries its SCORE only when
        /// the value is 1, otherwise 0. For example, items with values 0, 1 and 2 yield two
        /// entries, scored SCORE and 0. Returns true only when the response code equals SUCCESS; an
        /// exception, including one from a null item list before any fetch, is logged and gives
        /// false.
        /// </summary>
        public async Task<bool> SaveAdlIadl()
        {
            try
            {
                var AdlIadlList = _AdlIadlitems.Where(X => X.ADL_IADL_VALUES != 0).ToList();
                JUserParams user = await GetUserParameters();
                JSaveADLIADLParam param = new JSaveADLIADLParam();
                List<JAdlIadl> jadlData = new List<JAdlIadl>();
                foreach(ADLIADLItems item in AdlIadlList)
                {
                    JAdlIadl adlIadl = new JAdlIadl();
                    adlIadl.SectionID = item.SECTION_ID;
                    adlIadl.AdlIadlIndexId = item.ADL_IADL_INDEX_ID;
                    adlIadl.QuestionDesc = item.QUSETION_DESC;
                    adlIadl.AdlIadlValue = item.ADL_IADL_VALUES;
                    adlIadl.Comments = item.COMMENTS;

                    adlIadl.Score = item.ADL_IADL_VALUES == 1 ? item.SCORE : 0;

                    jadlData.Add(adlIadl);
                    
                }
               
                if (user != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.ClientNo = CLIENT_NO;
                    param.UserParams.CompanyId = user.CompanyId;
                    // In client-centric mode REG_CLIENT_CG_ID is sent as the user number instead
                    // of the user's own UserNo.
                    param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC()? Settings.Current.REG_CLIENT_CG_ID : user.UserNo ;
                    param.Adl_iadl_list = jadlData;
                  
                }

                JBaseResponse result = await _scheduleService.SaveAdlIadltems(param);

                return result.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }

        }

        /// <summary>
        /// Keeps one representative item per SECTION_ID for the section list. OrderBy is a stable
        /// sort, so the second OrderBy re-sorts by SECTION_NAME while items with equal names keep
        /// their descending ADL_IADL_VALUES order. The first item is therefore the highest-valued
        /// one among those with the lowest name. Does nothing while no items are loaded.
        /// </summary>
        public void GetAdlSection()
        {
            if (_AdlIadlitems == null) return;
            AdlSectionlist = _AdlIadlitems.GroupBy(item => item.SECTION_ID)
                                   .Select(grp => grp.OrderByDescending(i => i.ADL_IADL_VALUES).OrderBy(item => item.SECTION_NAME)
                                        .FirstOrDefault())
                                        .ToList();
            OnPropertyChanged("AdlSectionlist");
        }

        /// <summary>
        /// Needs both a loaded item list and SelectedAdl; if either is null the call throws, since
        /// nothing here catches the exception. Otherwise it always returns true.
        /// </summary>
        public bool GetAdlSectionDetails()
        {
            AdlSectionDetailslist = _AdlIadlitems.Where(x => x.SECTION_ID==SelectedAdl.SECTION_ID).ToList();
            OnPropertyChanged("AdlSectionDetailslist");
            return true;
        }

    }
}
