/*
 * A bindable care-task row with a task id, index, name, status code, mandatory flag and a decline
 * reason, plus flags saying whether a "not done" or "declined" reason may be entered. TASK_STATUS
 * is the single source for the derived label and both reason-visibility flags, and its setter is
 * the only place that notifies them. The task name is stored as given and passed through
 * Extensions.ToCamelLetter on every read.
 */
using DraveTo.Core.Utility;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// Savedtasks is used to get / insert /update new model
    /// </summary>
    public class AideTaskItem : BaseModel
    {
        public int TASK_SORT_ORDER;
        public string TASK_ID { set; get; }
        public int TASK_INDEX { set; get; }
        private string _TASK_NAME_DESC;
        public string TASK_NAME_DESC {
            get {
                // The conversion runs on each read, so the backing field always keeps the raw
                // value that was set.
                return Extensions.ToCamelLetter(_TASK_NAME_DESC); 
            } set
            {
                _TASK_NAME_DESC = value;
                OnPropertyChanged(nameof(TASK_NAME_DESC));
            }
        }

        private int _TASK_STATUS;
        /// <summary>
        /// Every status-derived property below is notified here; a new property computed from
        /// TASK_STATUS must be added to this list or bound views will show stale values.
        /// </summary>
        public int TASK_STATUS
        {
            set
            {
                _TASK_STATUS = value;
                OnPropertyChanged(nameof(TASK_STATUS));
                OnPropertyChanged(nameof(DAILY_TASK_STATUS));
                OnPropertyChanged(nameof(IS_RES_ENABLE));
                OnPropertyChanged(nameof(IsNotDoneReasonVisble));
                OnPropertyChanged(nameof(IsDeclinedReasonVisble));
            }
            get
            {
                return _TASK_STATUS;
            }
        }

        public bool IS_TASK_MANDATORY { set; get; }
        public string DAILY_TASK_STATUS
        {
            get
            {
 
                // NotStarted and any unrecognised code both show "NOT DONE"; Yes shows "DONE" and
                // No shows "DECLINED".
                switch (TASK_STATUS)
                {
                    case (int)EnumTaskStatus.NotStarted:
                        return "NOT DONE";
                    case (int)EnumTaskStatus.Yes:
                        return "DONE";
                    case (int)EnumTaskStatus.No:
                        return "DECLINED";
                    default:
                        return "NOT DONE";

                }
            }
        }

        public bool IS_RES_ENABLE
        {
            // True whenever either reason field is visible, so a reason can be entered for an
            // unstarted task or a declined one, never for a done one.
            get => IsNotDoneReasonVisble || IsDeclinedReasonVisble ? true : false;
        }

        private string _TASK_DECLINE_REASON;
        public string TASK_DECLINE_REASON
        {
            set
            {
                _TASK_DECLINE_REASON = value;
                OnPropertyChanged(nameof(TASK_DECLINE_REASON));
            }
            get
            {
                return _TASK_DECLINE_REASON;
            }
        }
        /// <summary>
        /// These mandatory and include flags are plain auto-properties with no notification, so
        /// changing one after binding does not refresh the visibility flags that read them.
        /// </summary>
        public bool IS_NOTDONE_REASON_MANDATORY { set; get; }
        public bool IS_NOTDONE_REASON_INCLUDE { set; get; }

        public bool IsNotDoneReasonVisble
        {
            get {
                // For example, status NotStarted with IS_NOTDONE_REASON_INCLUDE true gives true;
                // status Yes gives false whatever the flag.
                if (TASK_STATUS == (int)EnumTaskStatus.NotStarted && IS_NOTDONE_REASON_INCLUDE)
                    return true;
                else
                    return false;
               
            }
        }

        public bool IS_DECLINED_REASON_MANDATORY { set; get; }
        public bool IS_DECLINED_REASON_INCLUDE { set; get; }

        public bool IsDeclinedReasonVisble
        {
            get
            {
                // Only a declined task (status No) whose include flag is set shows the
                // decline-reason field.
                if (TASK_STATUS == (int)EnumTaskStatus.No && IS_DECLINED_REASON_INCLUDE)
                    return true;
                else
                    return false;

            }
        }
    }
}
