namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// A survey (DMAS-90) question of a schedule; the dirty ones are sent to the server as XML
    /// </summary>
    public class SurveyQuestionItem : BaseModel
    {
        /// <summary>
        /// These are plain auto-properties and raise no change event, unlike Reason, IsReasonEnable
        /// and AnswerText.
        /// </summary>
        public int id { get; set; }
        public int QusetionID { get; set; }
        public int QuestionOrder { get; set; }
        public string Question { get; set; }
        public bool ExpectedInput { get; set; }
        public bool ActualInput { get; set; }
        public bool InputOnUnexpected { get; set; }
        public bool IsDirty { get; set; }
        public bool? IsReasonFilled { get; set; }

        private string _Reason;
        public string Reason { get => _Reason; set { _Reason = value; OnPropertyChanged(); } }

        private bool _IsReasonEnable;
        public bool IsReasonEnable { get => _IsReasonEnable; set { _IsReasonEnable = value; OnPropertyChanged(); } }

        private string _AnswerText;
        /// <summary>
        /// FormatedAnswer is derived from AnswerText, so it is raised with it.
        /// </summary>
        public string AnswerText { get => _AnswerText; set { _AnswerText = value; OnPropertyChanged(); OnPropertyChanged(nameof(FormatedAnswer)); } }

        // null while the question is unanswered
        public string FormatedAnswer => string.IsNullOrWhiteSpace(AnswerText) ? null : "Answer: " + AnswerText;
    }
}
