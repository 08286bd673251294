/*
 * Declares a single prompt operation driven entirely by a PromptConfig.
 */
namespace DraveTo.NativeServices.UserDialogService
{
    public interface IUserDialogService
    {
        void Prompt(PromptConfig config);
    }
}
