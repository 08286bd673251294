/*
 * Result of saving vitals; it carries only the members of the shared response base.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JVitalResponse:JBaseResponse
    {
      
    }
}
