/*
 * Keeps progress dialog state as plain properties and draws nothing; SetCancel stores the cancel
 * action with its button text, "Cancel" unless another is given.
 */
namespace DraveTo.Droid.NativeService.AndroidDialogService
{
    using System;
    using DraveTo.NativeServices.UserDialogService;

    /// <summary>
    ///     The progress dialog state the user dialog service hands out.
    /// </summary>
    public class ProgressDialog : IProgressDialog
    {
        public string Title { get; set; }
        public int PercentComplete { get; set; }
        public bool IsDeterministic { get; set; }
        public bool IsShowing { get; private set; }
        public Action OnCancel { get; private set; }
        public string CancelText { get; private set; }

        public void SetCancel(Action onCancel, string cancelText = "Cancel")
        {
            OnCancel = onCancel;
            CancelText = cancelText;
        }

        /// <summary>
        /// Disposing only clears IsShowing; the other values stay.
        /// </summary>
        public void Dispose() => IsShowing = false;
    }
}
