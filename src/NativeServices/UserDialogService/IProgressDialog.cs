/*
 * Declares a disposable progress dialog with a title, a percentage and a determinate flag. A
 * read-only IsShowing reports visibility, and SetCancel installs a cancel action.
 */
using System;

namespace DraveTo.NativeServices.UserDialogService
{
    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        int PercentComplete { get; set; }
        bool IsDeterministic { get; set; }
        bool IsShowing { get;  }
        /// <summary>
        /// cancelText defaults to "Cancel" when omitted.
        /// </summary>
        void SetCancel(Action onCancel, string cancelText = "Cancel");
    }
}
