/*
 * Message identifiers; TURN_ON_NETWORK takes the next implicit value, 4.
 */
namespace DraveTo.Core.Infras
{
    public enum MesageKeys
    {
        UNKNOWN = 0,
        ENTER_CREDENTAILS = 1,
        NO_INTERNET = 2,
        NO_NETWORK = 3,
        TURN_ON_NETWORK
    }
}
