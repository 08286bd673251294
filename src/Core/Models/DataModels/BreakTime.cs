/*
 * Holds break start and end times as raw strings and exposes display versions of them.
 */
using System;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model used to get the break start and break end time
    /// </summary>
    public class BreakTime
    {
        public string BreakStartTime { get; set; }
        public string BreakEndTime { get; set; }

        public string BREAT_START_TIME
        {
           get
            {
                // Only null gets the "- -" placeholder; any other text goes through
                // DateTime.Parse, which uses the current culture.
                if (BreakStartTime == null)
                {
                    return "- -";
                }else
                {
                        // An empty or unparsable string makes DateTime.Parse throw a
                        // FormatException here, on read rather than when the value was set.
                        DateTime time = DateTime.Parse(BreakStartTime);
                        return time.ToStringFormatAMPM();
                        
                }

            }
        }
        public string BREAT_END_TIME
        {
            get
            {
                if (BreakEndTime == null)
                {
                    return "- -";
                }
                else
                {
                        DateTime time = DateTime.Parse(BreakEndTime);
                        return time.ToStringFormatAMPM();
                }
            }
        }
    }
}
