/*
 * Ways to act on a contact: call, email or show a map.
 */
namespace DraveTo.Core.Infras
{
   public enum ContactActionType
    {
        PHONE,
        EMAIL,
        MAP
    }
}
