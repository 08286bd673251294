/*
 * Builds the vitals list of one schedule. GetScheduleVitals fetches the recorded readings for
 * Scheduleid and ClientId into ScheduleVitals. SetVitalItems turns those readings into VitalsItems
 * in the private Vitallist and publishes a copy as VitalItems. AddVitalList then appends a blank
 * entry for each vital named in ClientVitalSign. The three must run in this order, since each
 * reads what the one before produced, and each logs or drops its own errors instead of throwing.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using DraveTo.Forms.ListCells;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DraveTo.Core.ViewModels
{
    public class VitalsViewModel : BaseViewModel
    {
        private readonly IVitalService _VitalService;
        private readonly IDraveToService draveToService;
        /// <summary>
        /// SetVitalItems replaces this working list, and AddVitalList appends to it.
        /// </summary>
        List<VitalsItems> Vitallist = null;
        public VitalsViewModel(IVitalService vitalService, IDraveToService draveToService, INativeService nativeService, IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
        {
            _VitalService = vitalService;
            this.draveToService = draveToService;
        }
        public int Scheduleid { get; set; }
        public int ClientId { get; set; }
        public List<string> ClientVitalSign { get; set; }
        public IList<VitalsItems> VitalItems { get; private set; }
        public List<VitalsModel> ScheduleVitals { get; set; }
        public async Task GetScheduleVitals()
        {
            try
            {
                var user = await GetUserParameters();
                JGetVitalParam param = new JGetVitalParam();
                if (user != null && param != null)
                {
                    param.UserParams.CompanyId = user.CompanyId;
                    param.ScheduleNo = Scheduleid;
                    param.ClientNo = ClientId;
                    param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                }
               // On failure the error is logged and ScheduleVitals keeps its previous value.
               ScheduleVitals = await _VitalService.GetScheduleVitals(param);
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
        }
        /// <summary>
        /// The method contains no await, so it runs synchronously and returns a completed task.
        /// </summary>
        public async Task SetVitalItems()
        {
            try
            {
                Vitallist = new List<VitalsItems>();
                // A null ScheduleVitals, or a reading with no ReadingDate, throws here; the
                // exception is logged and VitalItems is left unchanged.
                foreach (var item in ScheduleVitals)
                {

                    Vitallist.Add(new VitalsItems
                    {
                        Name = item.VitalName,
                        Vitalmenuitems = item.VitalType,
                        Vitalvalue = item.VitalValue,
                        VitalUnit = item.VitalUnit,
                        AddedOn = item.ReadingDate.Value
                    });
                }
                // ToList copies the list, so later appends to Vitallist show up only after
                // VitalItems is reassigned.
                VitalItems = Vitallist.ToList();
                OnPropertyChanged("VitalItems");
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
        }
        /// <summary>
        /// Needs the Vitallist created by SetVitalItems. If Vitallist is null, the exception is
        /// discarded by the empty catch and VitalItems stays as it was.
        /// </summary>
        public async Task AddVitalList()
        {
            try
            {


                // A null or empty ClientVitalSign adds nothing, but VitalItems is still
                // republished.
                if (ClientVitalSign != null && ClientVitalSign.Count > 0)
                {
                    foreach (var vital in ClientVitalSign)
                    {
                        // Names without a case are skipped, so ["Pulse", "Weight", "Height"] adds
                        // two blank entries. Each call appends again, so calling it twice
                        // duplicates the entries.
                        switch (vital)
                        {
                            case "Pulse": Vitallist.Add(new VitalsItems { Name = vital, Vitalmenuitems = VITAL_MENUITEM.PULSE, Vitalvalue = " " }); break;
                            case "Blood Pressure": Vitallist.Add(new VitalsItems { Name = vital, Vitalmenuitems = VITAL_MENUITEM.BP, Vitalvalue = " " }); break;
                            case "Temperature": Vitallist.Add(new VitalsItems { Name = vital, Vitalmenuitems = VITAL_MENUITEM.TEMP, Vitalvalue = " " }); break;
                            case "Blood Gulcose": Vitallist.Add(new VitalsItems { Name = vital, Vitalmenuitems = VITAL_MENUITEM.GULCOSE, Vitalvalue = " " }); break;
                            case "Weight": Vitallist.Add(new VitalsItems { Name = vital, Vitalmenuitems = VITAL_MENUITEM.WEIGHT, Vitalvalue = " " }); break;
                            case "Pulse Oximetry": Vitallist.Add(new VitalsItems { Name = vital, Vitalmenuitems = VITAL_MENUITEM.PULSE_OXIMETRY, Vitalvalue = " " }); break;
                        }

                    }
                }
                VitalItems = Vitallist.ToList();
                OnPropertyChanged("VitalItems");
            }
            catch (Exception)
            {
            }
        }
    }
}
