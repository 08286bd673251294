/*
 * Enumerates contact actions: none, email or phone, valued 0 to 2.
 */
namespace DraveTo.Core.Infras
{
    public enum ActionType
    {
        NO_ACTION,
        EMAIL,
        PHONE
    }
}
