/*
 * Shows an Android prompt with two fields, a numeric mileage entry and a destination entry, and
 * reports both values and the pressed button through the config's OnResult callback. Prompt builds
 * the views on the main thread, applies input limits for each prompt type and wraps the fields in
 * an AlertDialog. The destination field is kept in an instance field so that
 * txtmileage_TextChanged can enable it once mileage holds text and disable it again when mileage
 * is cleared. CreateDialogInstance supplies progress dialogs to the base service.
 */
namespace DraveTo.Droid.NativeService.AndroidDialogService
{
    using System;
    using Android.App;
    using Android.Text;
    using Android.Text.Method;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;
    using DraveTo.NativeServices.UserDialogService;

    /// <summary>
    ///     The user dialog service.
    /// </summary>
    public class UserDialogService : AbstractUserDialogService
    {
        /// <summary>
        ///     The prompt.
        /// </summary>
        /// <param name="config">
        ///     The config.
        /// </param>
        public override void Prompt(PromptConfig config)
        {
            // Android views must be created and shown on the UI thread, so all building happens
            // inside this callback.
            AndroidUtils.RequestMainThread(
                () =>
                    {
                        var txtmileage = new EditText(AndroidUtils.GetActivityContext())
                        {
                            Hint = config.Placeholder,
                            Text = config.Mileagetxt.TextMileage,
                            InputType = InputTypes.ClassNumber
                        };

                        // Subscribing before the dialog is shown lets every edit in the mileage
                        // field toggle the destination field.
                        txtmileage.TextChanged += this.txtmileage_TextChanged;

                        this.txtdestination = new EditText(AndroidUtils.GetActivityContext())
                        {
                            Hint = "Destination",
                            Text = config.Mileagetxt.TextDestination,
                            InputType = InputTypes.ClassText,
                            Enabled = false
                        };

                        // The initial state follows the prefilled mileage: a TextMileage of "120"
                        // enables destination, while null or empty leaves it disabled until the
                        // user types.
                        this.txtdestination.Enabled = !string.IsNullOrEmpty(config.Mileagetxt.TextMileage);
                        LinearLayout ll = new LinearLayout(AndroidUtils.GetActivityContext())
                                              {
                                                  Orientation = Orientation.Vertical
                                              };
                        // This AddView overload takes a child index, not a size; MatchParent is
                        // -1, which appends the child, so mileage ends up above destination.
                        ll.AddView(txtmileage, ViewGroup.LayoutParams.MatchParent);
                        ll.AddView(this.txtdestination, ViewGroup.LayoutParams.MatchParent);
                        // Prompt types without a case here keep the settings made above.
                        switch (config.Type)
                        {
                            case PromptType.Number:
                                // Mileage is capped at four characters, so 9999 is the largest
                                // value that fits; destination allows 20 characters shown over two
                                // lines.
                                int maxLength = 4;
                                txtmileage.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(maxLength) });
                                this.txtdestination.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(20) });
                                this.txtdestination.SetLines(2);
                                this.txtdestination.SetSingleLine(false);
                                this.txtdestination.ImeOptions = ImeAction.Next;
                                break;

                            case PromptType.Secure:
                                // Masks the mileage characters as they are typed.
                                txtmileage.TransformationMethod = PasswordTransformationMethod.Instance;
                                break;

                            case PromptType.MultiLine:
                                txtmileage.SetLines(3);
                                txtmileage.SetSingleLine(false);
                                txtmileage.ImeOptions = ImeAction.Next;
                                break;
                        }

                        // Both button handlers read the field text at click time, so the result
                        // holds the text the user entered and a flag for the button that was
                        // pressed.
                        new AlertDialog.Builder(AndroidUtils.GetActivityContext()).SetMessage(config.Message)
                            .SetTitle(config.Title)
                            .SetView(ll)
                            .SetPositiveButton(
                                config.CancelText,
                                (o, e) => config.OnResult(
                                    new PromptResult
                                        {
                                            Ok = false,
                                            TextMileage = txtmileage.Text,
                                            TextDestination = this.txtdestination.Text
                                        }))
                            .SetNegativeButton(
                                config.OkText,
                                (o, e) => config.OnResult(
                                    new PromptResult
                                        {
                                            Ok = true,
                                            TextMileage = txtmileage.Text,
                                            TextDestination = this.txtdestination.Text
                                        }))
                            .Show();
                    });
        }

        public override void Alert(AlertConfig config)
        {
        }

        /// <summary>
        /// Holds the destination field of the most recent Prompt call; txtmileage_TextChanged reads
        /// it, so Prompt must run before the handler can fire.
        /// </summary>
        private EditText txtdestination = null;

        public void txtmileage_TextChanged(Object sender, TextChangedEventArgs e)
        {
            try
            {
                // e.Text is the field's full text after the change; deleting the last digit, for
                // example, gives an empty string and disables destination.
                if (string.IsNullOrEmpty(e.Text.ToString()))
                {
                    this.txtdestination.Enabled = false;
                }
                else
                {
                    this.txtdestination.Enabled = true;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        ///     The create dialog instance.
        /// </summary>
        /// <returns>
        ///     The <see cref="IProgressDialog" />.
        /// </returns>
        protected override IProgressDialog CreateDialogInstance() => new ProgressDialog();
    }
}
