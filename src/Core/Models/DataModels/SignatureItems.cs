/*
 * A bindable signature record with a type code, base64 image text, a time string and a caregiver
 * acknowledgement flag. SIGNATURE_BASE64 and IS_CAREGIVER_SIGN_ACK raise change notification;
 * SIGNATURE_TYPE and SIGNATURE_TIME do not, so later changes to them do not reach bound views.
 */
namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// Model used for  signature
    /// </summary>
    public class SignatureItems : BaseModel
    {
        public int SIGNATURE_TYPE { set; get; }
        private string _SIGNATURE_BASE64;

        public string SIGNATURE_BASE64
        {
            set
            {
                _SIGNATURE_BASE64 = value;
                OnPropertyChanged(nameof(SIGNATURE_BASE64));
            }
            get
            {
                return _SIGNATURE_BASE64;
            }
        }

        public string SIGNATURE_TIME { set; get; }

        private bool _IS_CAREGIVER_SIGN_ACK;
        public bool IS_CAREGIVER_SIGN_ACK
        {
            set {
                _IS_CAREGIVER_SIGN_ACK = value;
                OnPropertyChanged(nameof(IS_CAREGIVER_SIGN_ACK));
            }
            get
            {
                return _IS_CAREGIVER_SIGN_ACK;
            }
        }
    }
}
