/*
 * Contract for business entities carrying a settable integer ID.
 */
namespace DraveTo.Core.BL.BusinessEntities
{
    public interface IBusinessEntity
    {
        int ID { get; set; }

    }
}
