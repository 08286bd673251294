/*
 * Holds the state of one menu row: a name, a mileage string, a mandatory flag, a done flag, an
 * integer ValidationError and a ScheduleMenuItem value that starts as NONE. IsMandatoryVisible and
 * IsDoneVisible have no backing fields and are recomputed from IsMandatory, IsMandatoryTaskDone
 * and Mileage on every read. For that reason each setter of those three inputs calls
 * OnPropertyChanged for its own name and for both derived flags.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;

namespace DraveTo.Forms.ListCells
{
    public class MenuItems : BaseModel
    {
        private int _ValidationError = 0;
        private string _Mileage;
        private bool _IsMandatory;
        private bool _IsMandatoryTaskDone;
        public MenuItems()
        {
            schedulemenuitems = ScheduleMenuItem.NONE;
        }

        public string Name { get; set; }
        public int ValidationError
        {
            get
            {
                return _ValidationError;
            }

            set
            {
                // Unlike the other setters, this one calls OnPropertyChanged for nothing, so a
                // binding that already read the value gets no notice of a later change.
                _ValidationError = value;
            }
        }
        public string Mileage
        {
            get
            {
                return _Mileage;
            }

            set
            {
                _Mileage = value;
                OnPropertyChanged("Mileage");
                OnPropertyChanged("IsMandatoryVisible");
                OnPropertyChanged("IsDoneVisible");
            }
        }

        public bool IsMandatory
        {
            get
            {
                return _IsMandatory;
            }

            set
            {
                _IsMandatory = value;
                OnPropertyChanged("IsMandatory");
                OnPropertyChanged("IsMandatoryVisible");
                OnPropertyChanged("IsDoneVisible");
            }
        }

        public bool IsMandatoryVisible
        {
            get
            {
                // True only for a mandatory item that is either done or has no mileage yet; null,
                // empty and whitespace-only Mileage all count as missing. For example, mandatory,
                // not done and Mileage "120" gives false.
                if(IsMandatory && (IsMandatoryTaskDone || string.IsNullOrWhiteSpace(Mileage)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool IsDoneVisible
        {
            get
            {
                // A mandatory, done item always yields false, whichever branch runs; in the other
                // cases the flag is true only when Mileage is non-empty. This test uses
                // IsNullOrEmpty, not IsNullOrWhiteSpace, so a mandatory, unfinished item with
                // Mileage " " makes both this flag and IsMandatoryVisible true.
                if (IsMandatory && !IsMandatoryTaskDone)
                {
                    if(IsMandatoryTaskDone || !string.IsNullOrEmpty(Mileage))
                        return true;
                }
                else if (IsMandatory && IsMandatoryTaskDone)
                {
                   if(IsMandatoryTaskDone && !string.IsNullOrEmpty(Mileage))
                        return false;
                }
                else if(!IsMandatory)
                {
                    if(!string.IsNullOrEmpty(Mileage))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }
        public bool IsMandatoryTaskDone
        {
            get
            {
                return _IsMandatoryTaskDone;
            }

            set
            {
                _IsMandatoryTaskDone = value;
                OnPropertyChanged("IsMandatoryTaskDone");
                OnPropertyChanged("IsMandatoryVisible");
                OnPropertyChanged("IsDoneVisible");
            }
        }

        public ScheduleMenuItem schedulemenuitems { get; set; }
    }
}
