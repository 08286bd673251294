/*
 * Lists the input modes a prompt can use: single line, number, multi-line and secure entry.
 */
namespace DraveTo.NativeServices.UserDialogService
{
    public enum PromptType
    {
        SingleLine,
        Number,
        MultiLine,
        Secure
    }
}
