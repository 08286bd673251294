/*
 * Response that carries the company logo as a single string value.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
   [DataContract]
   public class JCompanyLogoResponse:JBaseResponse
   {
        [DataMember]
        public string CompanyLogo { get; set; }
   }
}
