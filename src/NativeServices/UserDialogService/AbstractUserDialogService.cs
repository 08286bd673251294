/*
 * Declares the dialog service contract and the configuration objects handed to it. AlertConfig and
 * PromptConfig have setters that return the same instance, so a caller can chain them, e.g. new
 * AlertConfig().SetTitle(t).SetMessage(m), and pass the result to Alert or Prompt. Each config's
 * constructor fills in default button texts, so a caller only sets what differs. PromptConfig
 * carries the initial mileage and destination text in a PromptResult object, the same type that
 * OnResult receives.
 */
using System;

namespace DraveTo.NativeServices.UserDialogService
{
    public abstract class AbstractUserDialogService : IUserDialogService
    {
        public abstract void Prompt(PromptConfig config);
        public abstract void Alert(AlertConfig config);
        /// <summary>
        /// Subclasses supply the platform progress dialog; it is protected, so only the service
        /// itself creates instances.
        /// </summary>
        protected abstract IProgressDialog CreateDialogInstance();


    }
    public class AlertConfig
    {
        public string OkText { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }



        /// <summary>
        /// Only the button text has a default; Title and Message stay null unless set.
        /// </summary>
        public AlertConfig()
        {
            OkText = "OK";
        }



        public AlertConfig SetOkText(string text)
        {
            this.OkText = text;
            return this;
        }

        public AlertConfig SetTitle(string title)
        {
            this.Title = title;
            return this;
        }
        public AlertConfig SetMessage(string message)
        {
            this.Message = message;
            return this;
        }

        /// <summary>
        /// OnOk is the action a platform implementation can run when the alert is dismissed; it is
        /// null unless SetCallback or the property is set.
        /// </summary>
        public Action OnOk { get; set; }
        public AlertConfig SetCallback(Action onOk)
        {
            this.OnOk = onOk;
            return this;
        }

    }

    public class ProgressConfig
    {
        public bool AutoShow { get; set; }
        public string Title { get; set; }
        public bool IsDeterministic { get; set; }


        public string CancelText { get; set; }
        public Action OnCancel { get; set; }


        /// <summary>
        /// AutoShow starts true, and Title and CancelText get defaults; IsDeterministic and
        /// OnCancel are left at false and null.
        /// </summary>
        public ProgressConfig()
        {
            AutoShow = true;
            Title = "Loading";
            CancelText = "Cancel";
        }
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public Action<PromptResult> OnResult { get; set; }


        public string OkText { get; set; }
        public string CancelText { get; set; }
        public string Placeholder { get; set; }
        /// <summary>
        /// DestPlaceholder has no chained setter, so callers assign the property directly.
        /// </summary>
        public string DestPlaceholder { get; set; }
        public PromptType Type { get; set; }
        public PromptResult Mileagetxt { get; set; }
        /// <summary>
        /// Both texts are stored in a new PromptResult whose Ok starts false. The type defaults to
        /// a single line, and Title, Message, Placeholder and OnResult stay null until set.
        /// </summary>
        public PromptConfig(string MileageText, string DestinationText)
        {
            OkText = "OK";
            CancelText = "Cancel";
            Type = PromptType.SingleLine;
            Mileagetxt = new PromptResult();
            Mileagetxt.TextMileage = MileageText;
            Mileagetxt.TextDestination = DestinationText;

        }


        public PromptConfig SetTitle(string title)
        {
            this.Title = title;
            return this;
        }
        public PromptConfig SetMessage(string message)
        {
            this.Message = message;
            return this;
        }


        public PromptConfig SetOkText(string text)
        {
            this.OkText = text;
            return this;
        }

        public PromptConfig SetCancelText(string cancelText)
        {
            this.CancelText = cancelText;
            return this;
        }

        public PromptConfig SetPlaceholder(string placeholder)
        {
            this.Placeholder = placeholder;
            return this;
        }

        public PromptConfig SetType(PromptType type)
        {
            this.Type = type;
            return this;
        }
    }

    /// <summary>
    /// Ok tells whether the user confirmed; the two text fields hold the entered mileage and
    /// destination.
    /// </summary>
    public class PromptResult
    {
        public bool Ok { get; set; }
        public string TextMileage { get; set; }
        public string TextDestination { get; set; }

    }
}
