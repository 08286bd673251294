namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model used for the Shift Note Item
    /// </summary>
    public class ShiftNote : BaseModel
    {
        private string _SHIFT_NOTE_DESC;

        /// <summary>
        /// This notifies on every set, even when the value is unchanged.
        /// </summary>
        public string SHIFT_NOTE_DESC
        {
            get { return _SHIFT_NOTE_DESC; }
            set { _SHIFT_NOTE_DESC = value; OnPropertyChanged(nameof(SHIFT_NOTE_DESC)); }
        }

    }
}
