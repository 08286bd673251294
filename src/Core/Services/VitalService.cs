/*
 * Fetches a schedule's vital signs from the remote service, mirrors them into per-vital local
 * tables keyed by schedule number, and returns single vitals from those tables. GetScheduleVitals
 * handles six kinds in a fixed order: temperature, blood pressure, oxygen saturation, weight,
 * glucose and pulse. A non-blank value is upserted and added to the returned list, and a blank one
 * deletes any stored row for that schedule. As a result, the local tables hold only what the
 * latest fetch returned for each schedule. The single-vital getters each read one of these tables
 * and return null when the row is missing or the read throws.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.SL;
using DraveTo.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public class VitalService : SqliteService, IVitalService
    {
        /// <summary>
        /// This is the remote client passed in through the constructor. Within this class, only
        /// GetScheduleVitals calls it.
        /// </summary>
        private readonly IDraveToService _draveToService = null;
        public VitalService(IDraveToService draveToService)
        {
            _draveToService = draveToService;
        }

        /// <summary>
        /// Example: a response carrying only BP and pulse values returns [BP, pulse] and deletes
        /// any temperature, oxygen, weight and glucose rows stored for that schedule. Failures are
        /// logged and rethrown.
        /// </summary>
        public async Task<List<VitalsModel>> GetScheduleVitals(JGetVitalParam param)
        {
            try
            {
                TResult ret = new TResult();
                // An entry is appended only for a vital with a non-blank value, in the order of
                // the blocks below.
                List<VitalsModel> vitalList = new List<VitalsModel>();
                JGetVitalResponse response = await _draveToService.GetVitalSign(param);
                // Any non-success code becomes a BrareMexException with the NULLRESPONSE code, so
                // from here on the response is known to be successful.
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    throw new BrareMexException((int)BrareMexResonseCode.NULLRESPONSE);
                // The schedule number is copied from the request, so every table key below equals
                // the schedule that was asked for.
                response.ScheduleNo = param.ScheduleNo;
                if (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS)
                {
                    ret.Code = response.Error.ResponseCode;
                    ret.Message = response.Error.Message;
                }


                // Temperature: a non-blank value is written to the row whose ID is the schedule
                // number.
                if (!string.IsNullOrWhiteSpace(response.TemperatureValue))
                {
                    // The lookup uses the schedule number as the row ID, so it finds this
                    // schedule's existing temperature, if there is one.
                    VitalTemp vitalsTemp = await _db.Table<VitalTemp>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();

                    if (vitalsTemp == null)
                    {
                        vitalsTemp = new VitalTemp();
                    }
                    vitalsTemp.TEMP_VALUE = response.TemperatureValue;
                    vitalsTemp.CLIENT_NO = response.ClientNo;
                    vitalsTemp.ADDED_ON = response.AddedOn;
                    // A row found by the lookup already carries the schedule number as its ID and
                    // is updated. A new row gets that number assigned as its ID before it is
                    // inserted.
                    if (vitalsTemp.ID > 0)
                    {
                        await _db.UpdateAsync(vitalsTemp);
                    }
                    else
                    {
                        vitalsTemp.ID = response.ScheduleNo;
                        await _db.InsertAsync(vitalsTemp);
                    }

                    // The entry is read back after the write, so the returned value and date are
                    // what the table now holds.
                    VitalTemp temp = await _db.Table<VitalTemp>().Where(x => x.ID == param.ScheduleNo).FirstOrDefaultAsync();
                    VitalsModel v = new VitalsModel() { VitalValue = temp.TEMP_VALUE, VitalType = VITAL_MENUITEM.TEMP, ReadingDate = temp.ADDED_ON };
                    vitalList.Add(v);

                }
                else
                {
                    // A blank temperature removes this schedule's stored row, after which
                    // GetVitalTEMP returns null.
                    VitalTemp vitalsTemp = await _db.Table<VitalTemp>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();
                    if (vitalsTemp != null)
                    {
                        // The ? placeholder is bound to the schedule number as a query parameter.
                        await _db.ExecuteAsync(@"Delete from VitalTemp where ID=?", response.ScheduleNo);
                    }
                }

                // Blood pressure follows the same upsert-or-delete steps, keyed by schedule
                // number.
                if (!string.IsNullOrWhiteSpace(response.BpValue))
                {
                    VitalBP vitalsBP = await _db.Table<VitalBP>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();

                    if (vitalsBP == null)
                    {
                        vitalsBP = new VitalBP();
                    }
                    vitalsBP.BP_VALUE = response.BpValue;
                    vitalsBP.CLIENT_NO = response.ClientNo;
                    vitalsBP.ADDED_ON = response.AddedOn;
                    // As with temperature, a found row is updated and a new one takes the schedule
                    // number as its ID.
                    if (vitalsBP.ID > 0)
                    {
                        await _db.UpdateAsync(vitalsBP);
                    }
                    else
                    {
                        vitalsBP.ID = response.ScheduleNo;
                        await _db.InsertAsync(vitalsBP);
                    }

                    // The read-back BP entry follows temperature in the list when both are
                    // present.
                    VitalBP bp = await _db.Table<VitalBP>().Where(x => x.ID == param.ScheduleNo).FirstOrDefaultAsync();
                    VitalsModel v = new VitalsModel() { VitalValue = bp.BP_VALUE, VitalType = VITAL_MENUITEM.BP, ReadingDate = bp.ADDED_ON };
                    vitalList.Add(v);

                }
                else
                {
                    // A blank BP value removes this schedule's row, so GetVitalBp returns null
                    // afterwards.
                    VitalBP vitalsBP = await _db.Table<VitalBP>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();
                    if (vitalsBP != null)
                    {
                        await _db.ExecuteAsync(@"Delete from VitalBP where ID=?", response.ScheduleNo);
                    }
                }

                // Oxygen saturation uses the same steps and is labelled with the PULSE_OXIMETRY
                // vital type.
                if (!string.IsNullOrWhiteSpace(response.O2SatValue))
                {
                    VitalO2Sat vitalsO2Sat = await _db.Table<VitalO2Sat>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();

                    if (vitalsO2Sat == null)
                    {
                        vitalsO2Sat = new VitalO2Sat();
                    }
                    vitalsO2Sat.O2SAT_VALUE = response.O2SatValue;
                    vitalsO2Sat.CLIENT_NO = response.ClientNo;
                    vitalsO2Sat.ADDED_ON = response.AddedOn;
                    // Update when the lookup found a row; otherwise insert under the schedule
                    // number.
                    if (vitalsO2Sat.ID > 0)
                    {
                        await _db.UpdateAsync(vitalsO2Sat);
                    }
                    else
                    {
                        vitalsO2Sat.ID = response.ScheduleNo;
                        await _db.InsertAsync(vitalsO2Sat);
                    }

                    VitalO2Sat o2Sat = await _db.Table<VitalO2Sat>().Where(x => x.ID == param.ScheduleNo).FirstOrDefaultAsync();
                    VitalsModel v = new VitalsModel() { VitalValue = o2Sat.O2SAT_VALUE, VitalType = VITAL_MENUITEM.PULSE_OXIMETRY, ReadingDate = o2Sat.ADDED_ON };
                    vitalList.Add(v);

                }
                else
                {
                    // A blank oxygen value clears the row that GetVitalO2Sat reads.
                    VitalO2Sat vitalsO2Sat = await _db.Table<VitalO2Sat>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();
                    if (vitalsO2Sat != null)
                    {
                        await _db.ExecuteAsync(@"Delete from VitalO2Sat where ID=?", response.ScheduleNo);
                    }
                }

                // Weight uses the same upsert-or-delete steps, keyed by schedule number.
                if (!string.IsNullOrWhiteSpace(response.Weightvalue))
                {
                    VitalWeight vitalsWeight = await _db.Table<VitalWeight>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();

                    if (vitalsWeight == null)
                    {
                        vitalsWeight = new VitalWeight();
                    }
                    vitalsWeight.WEIGHT_VALUE = response.Weightvalue;
                    vitalsWeight.CLIENT_NO = response.ClientNo;
                    vitalsWeight.ADDED_ON = response.AddedOn;
                    // Update when the lookup found a row; otherwise insert under the schedule
                    // number.
                    if (vitalsWeight.ID > 0)
                    {
                        await _db.UpdateAsync(vitalsWeight);
                    }
                    else
                    {
                        vitalsWeight.ID = response.ScheduleNo;
                        await _db.InsertAsync(vitalsWeight);
                    }

                    VitalWeight weight = await _db.Table<VitalWeight>().Where(x => x.ID == param.ScheduleNo).FirstOrDefaultAsync();
                    VitalsModel v = new VitalsModel() { VitalValue = weight.WEIGHT_VALUE, VitalType = VITAL_MENUITEM.WEIGHT, ReadingDate = weight.ADDED_ON };
                    vitalList.Add(v);

                }
                else
                {
                    // A blank weight clears the row that GetVitalWeight reads.
                    VitalWeight vitalsWeight = await _db.Table<VitalWeight>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();
                    if (vitalsWeight != null)
                    {
                        await _db.ExecuteAsync(@"Delete from VitalWeight where ID=?", response.ScheduleNo);
                    }
                }

                // Glucose uses the same steps and is labelled with the GULCOSE vital type.
                if (!string.IsNullOrWhiteSpace(response.BloodGulcoseValue))
                {
                    VitalBloodGulcose vitalsBloodGulcose = await _db.Table<VitalBloodGulcose>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();

                    if (vitalsBloodGulcose == null)
                    {
                        vitalsBloodGulcose = new VitalBloodGulcose();
                    }
                    vitalsBloodGulcose.BLOOD_GULCOSE_VALUE = response.BloodGulcoseValue;
                    vitalsBloodGulcose.CLIENT_NO = response.ClientNo;
                    vitalsBloodGulcose.ADDED_ON = response.AddedOn;
                    // Update when the lookup found a row; otherwise insert under the schedule
                    // number.
                    if (vitalsBloodGulcose.ID > 0)
                    {
                        await _db.UpdateAsync(vitalsBloodGulcose);
                    }
                    else
                    {
                        vitalsBloodGulcose.ID = response.ScheduleNo;
                        await _db.InsertAsync(vitalsBloodGulcose);
                    }

                    VitalBloodGulcose glucose = await _db.Table<VitalBloodGulcose>().Where(x => x.ID == param.ScheduleNo).FirstOrDefaultAsync();
                    VitalsModel v = new VitalsModel() { VitalValue = glucose.BLOOD_GULCOSE_VALUE, VitalType = VITAL_MENUITEM.GULCOSE, ReadingDate = glucose.ADDED_ON };
                    vitalList.Add(v);

                }
                else
                {
                    // A blank glucose value clears the row that GetVitalGulcose reads.
                    VitalBloodGulcose vitalsBloodGulcose = await _db.Table<VitalBloodGulcose>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();
                    if (vitalsBloodGulcose != null)
                    {
                        await _db.ExecuteAsync(@"Delete from VitalBloodGulcose where ID=?", response.ScheduleNo);
                    }
                }

                // Pulse is handled last, so when it has a value it is always the final entry in
                // the list.
                if (!string.IsNullOrWhiteSpace(response.PulseValue))
                {
                    VitalPulse vitalsPulse = await _db.Table<VitalPulse>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();

                    if (vitalsPulse == null)
                    {
                        vitalsPulse = new VitalPulse();
                    }
                    vitalsPulse.PULSE_VALUE = response.PulseValue;
                    vitalsPulse.CLIENT_NO = response.ClientNo;
                    vitalsPulse.ADDED_ON = response.AddedOn;
                    if (vitalsPulse.ID > 0)
                    {
                        await _db.UpdateAsync(vitalsPulse);
                    }
                    else
                    {
                        vitalsPulse.ID = response.ScheduleNo;
                        await _db.InsertAsync(vitalsPulse);
                    }

                    VitalPulse pulse = await _db.Table<VitalPulse>().Where(x => x.ID == param.ScheduleNo).FirstOrDefaultAsync();
                    VitalsModel v = new VitalsModel() { VitalValue = pulse.PULSE_VALUE, VitalType = VITAL_MENUITEM.PULSE, ReadingDate = pulse.ADDED_ON };
                    vitalList.Add(v);

                }
                else
                {
                    // A blank pulse value clears the row that GetVitalPulse reads.
                    VitalPulse vitalsPulse = await _db.Table<VitalPulse>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();
                    if (vitalsPulse != null)
                    {
                        await _db.ExecuteAsync(@"Delete from VitalPulse where ID=?", response.ScheduleNo);
                    }
                }

                // The list is empty when no vital had a non-blank value; in that case every stored
                // row for the schedule has been deleted.
                return vitalList;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the stored temperature for a schedule, or null if no row exists. Any exception
        /// is caught and also yields null, without the logging that GetScheduleVitals does.
        /// </summary>
        public async Task<VitalsModel> GetVitalTEMP(int scheduleId)
        {
            try
            {
                VitalsModel v = null;
                VitalTemp temp = await _db.Table<VitalTemp>().Where(x => x.ID == scheduleId).FirstOrDefaultAsync();
                if (temp != null)
                    v = new VitalsModel() { VitalValue = temp.TEMP_VALUE, VitalType = VITAL_MENUITEM.TEMP, ReadingDate = temp.ADDED_ON };
                return v;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Pulse counterpart of GetVitalTEMP: null for a missing row or an error.
        /// </summary>
        public async Task<VitalsModel> GetVitalPulse(int scheduleId)
        {
            try
            {
                VitalsModel v = null;
                VitalPulse pulse = await _db.Table<VitalPulse>().Where(x => x.ID == scheduleId).FirstOrDefaultAsync();
                if (pulse != null)
                    v = new VitalsModel() { VitalValue = pulse.PULSE_VALUE, VitalType = VITAL_MENUITEM.PULSE, ReadingDate = pulse.ADDED_ON };
                return v;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the oxygen reading with type PULSE_OXIMETRY, the same label GetScheduleVitals
        /// uses; null for a missing row or an error.
        /// </summary>
        public async Task<VitalsModel> GetVitalO2Sat(int scheduleId)
        {
            try
            {
                VitalsModel v = null;
                VitalO2Sat o2Sat = await _db.Table<VitalO2Sat>().Where(x => x.ID == scheduleId).FirstOrDefaultAsync();
                if (o2Sat != null)
                    v = new VitalsModel() { VitalValue = o2Sat.O2SAT_VALUE, VitalType = VITAL_MENUITEM.PULSE_OXIMETRY, ReadingDate = o2Sat.ADDED_ON };
                return v;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Weight counterpart of GetVitalTEMP: null for a missing row or an error.
        /// </summary>
        public async Task<VitalsModel> GetVitalWeight(int scheduleId)
        {
            try
            {
                VitalsModel v = null;
                VitalWeight weight = await _db.Table<VitalWeight>().Where(x => x.ID == scheduleId).FirstOrDefaultAsync();
                if (weight != null)
                    v = new VitalsModel() { VitalValue = weight.WEIGHT_VALUE, VitalType = VITAL_MENUITEM.WEIGHT, ReadingDate = weight.ADDED_ON };
                return v;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Glucose counterpart of GetVitalTEMP: null for a missing row or an error.
        /// </summary>
        public async Task<VitalsModel> GetVitalGulcose(int scheduleId)
        {
            try
            {
                VitalsModel v = null;
                VitalBloodGulcose glucose = await _db.Table<VitalBloodGulcose>().Where(x => x.ID == scheduleId).FirstOrDefaultAsync();
                if (glucose != null)
                    v = new VitalsModel() { VitalValue = glucose.BLOOD_GULCOSE_VALUE, VitalType = VITAL_MENUITEM.GULCOSE, ReadingDate = glucose.ADDED_ON };
                return v;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Blood pressure counterpart of GetVitalTEMP: null for a missing row or an error.
        /// </summary>
        public async Task<VitalsModel> GetVitalBp(int scheduleId)
        {
            try
            {
                VitalsModel v = null;
                VitalBP bp = await _db.Table<VitalBP>().Where(x => x.ID == scheduleId).FirstOrDefaultAsync();
                if (bp != null)
                    v = new VitalsModel() { VitalValue = bp.BP_VALUE, VitalType = VITAL_MENUITEM.BP, ReadingDate = bp.ADDED_ON };
                return v;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
