/*
 * User roles; Caregiver is the only member, with value 0.
 */
namespace DraveTo.Core.Infras
{
    public enum UserRole
    {
        Caregiver,
    }
}
