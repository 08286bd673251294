/*
 * Builds a caregiver ID badge as an ordered list of display rows. GetCaregiverBadgeDetails fetches
 * the badge data, choosing company and user ids by client-centric mode, and returns null on any
 * failure. MangageCGBadgeDetails parses the CGBadgeFields layout string from that response and
 * turns each recognized token into a row, in the order the tokens appear. Errors while fetching or
 * building leave CGBadgeList unchanged or partly filled, and no exception reaches the caller.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DraveTo.Core.ViewModels
{
    public class CaregiverBadgeViewModel : BaseViewModel
    {

        #region Fields

        private List<CGBadgeDetailsItem> _CGBadgeList;
        #endregion

        private readonly IDraveToService _draveToService = null;


        public CaregiverBadgeViewModel(IDraveToService draveToService, INativeService nativeService, IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
        {
            _draveToService = draveToService;
        }

        public List<CGBadgeDetailsItem> CGBadgeList
        {
            get
            {
                return _CGBadgeList;
            }

            set
            {
                _CGBadgeList = value;
                OnPropertyChanged("CGBadgeList");
            }
        }


        /// <summary>
        /// Returns the response only when it is non-null and its code is SUCCESS. Any other
        /// response, or a thrown exception, gives null.
        /// </summary>
        public async Task<JCaregiverBadgeRespose> GetCaregiverBadgeDetails()
        {
            try
            {
                LoadingMessage = "Loading...";
                JCaregiverBadgeParams param = new JCaregiverBadgeParams();
                var user = await GetUserParameters();

                // In client-centric mode both ids come from the registered-client settings.
                // Otherwise the user number comes from GetUserParameters, but the company id comes
                // from the COMPANY_ID setting, not from the user parameters.
                if (Settings.Current.IS_CLIENT_CENTRIC())
                {
                    param.UserParams.CompanyId = Settings.Current.REG_CLIENT_COMPANY_ID;
                    param.UserParams.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                }
                else
                {
                    param.UserParams.UserNo = user.UserNo;
                    param.UserParams.CompanyId = Settings.Current.COMPANY_ID;

                }
                var response = await _draveToService.GetCaregiverBadgeDetails(param);
                if (response != null && response.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    return response;
                }
                return null;

            }
            catch (Exception)
            {
                return null;
            }
        }




        public async Task MangageCGBadgeDetails()
        {
            try
            {
                var res = await GetCaregiverBadgeDetails();
                if (res != null && !string.IsNullOrWhiteSpace(res.CGBadgeFields))
                {
                    // Removes every brace and splits on commas, without trimming. Example:
                    // "{LOGO,CG_Name,CG_ID}" becomes LOGO, CG_Name, CG_ID. From "{LOGO, CG_ID}"
                    // the second token is " CG_ID" with a leading space, which matches no case and
                    // is skipped.
                    List<string> badgeList = res.CGBadgeFields.Replace("{", string.Empty).Replace("}", string.Empty).Split(',').ToList();
                    // The new list goes through the property, which raises a notification while it
                    // is still empty. Rows are then added in place, so another notification is
                    // raised after the loop.
                    CGBadgeList = new List<CGBadgeDetailsItem>();
                    foreach (string item in badgeList)
                    {
                        // The match is exact and case-sensitive, for example "CG_Name". Unknown
                        // tokens add nothing, and a repeated token adds a repeated row.
                        switch (item)
                        {
                            case ("LOGO"):
                                // Image rows, LOGO and CG_IMG, carry the image value in LabelValue
                                // with isImage true. This one sets no font size.
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.CompanyLogo, isImage = true, IsVisible = true });
                                break;
                            case ("CMP_NAME"):
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.CompanyName, isImage = false, IsVisible = true ,FonSize=17 });
                                break;
                            case ("OFF_CITY"):
                                // Joined as "City, State".
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = string.Format("{0}, {1}", res.City, res.CompanyState), isImage = false, IsVisible = true ,FonSize=17});
                                break;
                            case ("CGP"):
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.Phone, isImage = false, IsVisible = true, FonSize = 17 });
                                break;
                            case ("CMP_PHONE"):
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.CompanyPhone, isImage = false, IsVisible = true ,FonSize=17});
                                break;
                            case ("CG_IMG"):
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.EmpPhoto, isImage = true, IsVisible = true,FonSize=17 });
                                break;
                            case ("CG_ID"):
                                // Only CG_ID, VALID_TILL and ISSUED_ON rows carry a prefix label;
                                // all the others leave Label empty.
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "Emp Id :", LabelValue = res.CaregiverId, isImage = false, IsVisible = true, FonSize = 17 });
                                break;
                            case ("CLASS"):
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.Classification, isImage = false, IsVisible = true, FonSize = 17 });
                                break;
			    case ("CG_Name"):
				    // The name row uses font size 23, against 17 elsewhere. It shows only the last
				    // name when ShowOnlyLastName is true.
				    CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.ShowOnlyLastName==true?res.OnlyLastName: res.FullName, isImage = false, IsVisible = true,FonSize=23 });
				    break;
			    case ("CMP_TEXT"):
				    CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.CompanyCustomText, isImage = false, IsVisible = true,FonSize=17 });
				    break;
                            case ("CG_TEXT"):
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "", LabelValue = res.CustomText, isImage = false, IsVisible = true,FonSize=17 });
                                break;
                            case ("VALID_TILL"):
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "Valid till :", LabelValue = res.BadgeValidTill, isImage = false, IsVisible = true,FonSize=17 });
                                break;
                            case ("ISSUED_ON"):
                                CGBadgeList.Add(new CGBadgeDetailsItem { Label = "Issued on :", LabelValue = res.BadgeIssuedOn, isImage = false, IsVisible = true,FonSize=17 });
                                break;
                        }
                    }
                    OnPropertyChanged("CGBadgeList");
                }

            }
            catch (Exception)
            {

            }
        }
    }

}
