/*
 * Contract for an operation result: a numeric code, message text and a success flag.
 */
namespace DraveTo.Core.BL.Contracts
{
    public interface ITResult
    {
        int Code { get; set; }
        string Message { get; set; }
        bool IsSucess { get; set; }
    }
}
