/*
 * Data contracts for the caregiver badge call. The request adds no members to JBaseParams; the
 * response adds caregiver name, phone, id, classification and photo, badge issue and expiry text,
 * company logo, phone, name and address, custom texts, a badge field list and a last-name-only
 * flag. Only members marked [DataMember] take part in DataContract serialization, so a new
 * property needs the attribute to be sent or received.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCaregiverBadgeParams : JBaseParams
    {
        /// <summary>
        /// An explicit public parameterless constructor, which keeps the type constructible without
        /// arguments.
        /// </summary>
        public JCaregiverBadgeParams() { }
    }

    [DataContract]
    public class JCaregiverBadgeRespose : JBaseResponse
    {

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string OnlyLastName { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string CaregiverId { get; set; }

        [DataMember]
        public string Classification { get; set; }

        [DataMember]
        public string EmpPhoto { get; set; }

        /// <summary>
        /// Badge dates arrive as strings and are not parsed in this class.
        /// </summary>
        [DataMember]
        public string BadgeIssuedOn { get; set; }

        [DataMember]
        public string BadgeValidTill { get; set; }

        [DataMember]
        public string CompanyLogo { get; set; }

        [DataMember]
        public string CompanyPhone { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string Address1 { get; set; }

        [DataMember]
        public string Address2 { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string CompanyState { get; set; }

        [DataMember]
        public string Zip { get; set; }

        [DataMember]
        public string CompanyCustomText { get; set; }

        [DataMember]
        public string CustomText { get; set; }

        /// <summary>
        /// Kept as a single string; this class does not split or interpret it.
        /// </summary>
        [DataMember]
        public string CGBadgeFields { get; set; }

        [DataMember]
        public bool ShowOnlyLastName { get; set; }
    }
}
