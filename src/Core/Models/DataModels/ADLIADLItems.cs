/*
 * A bindable row for one ADL/IADL assessment question, holding its section, question index and
 * text, the chosen answer code, a comment, a score and a flag for whether a description is
 * required. Setting the answer code raises change notifications for the code and for the yes/no
 * flags derived from it, so bound controls refresh together.
 */
namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model used to show /get the ADL/IADL section items
    /// </summary>
    public class ADLIADLItems: BaseModel
    {
        public int SECTION_ID { set; get; }
        public string SECTION_NAME { set; get; }
        public int ADL_IADL_INDEX_ID { get; set; }
        public string QUSETION_DESC { set; get; }
        private int _ADL_IADL_VALUES;
        /// <summary>
        /// Besides itself and the two flags below, the setter notifies two further names given as
        /// string literals, which nameof does not check, so renaming those properties elsewhere
        /// would silently stop their refresh.
        /// </summary>
        public int ADL_IADL_VALUES
        {
            set
            {
                _ADL_IADL_VALUES = value;
                OnPropertyChanged(nameof(ADL_IADL_VALUES));
                OnPropertyChanged(nameof(IS_YES_SELECTED));
                OnPropertyChanged(nameof(IS_NO_SELECTED));
                OnPropertyChanged("ADL_IADL_VAL_DESC");
                OnPropertyChanged("IS_TASK_DONE");

            }
            get
            {
                return _ADL_IADL_VALUES;
            }
        }

        private string _COMMENTS;
        public string COMMENTS
        {
            set
            {
                _COMMENTS = value;
                OnPropertyChanged(nameof(COMMENTS));
            }
            get
            {
                return _COMMENTS;
            }
        }

        public int SCORE { set; get; }
        public bool IS_DESCRIPTION_REQ { set; get; }


        public bool IS_YES_SELECTED
        {
            // Answer code 1 means yes and 2 means no; 0 or any other code leaves both flags false.
            get { return ADL_IADL_VALUES == 1 ? true : false; }
        }
        public bool IS_NO_SELECTED
        {
            get { return ADL_IADL_VALUES == 2 ? true : false; }
        }

    }

}
