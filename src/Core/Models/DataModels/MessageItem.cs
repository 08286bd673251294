/*
 * Two bindable models for the home and message screens. HomePageItem is a tile with a name, image
 * and count text. MessageItem holds a message's id, index, title, content, type, sender, added-on
 * time string and read flag. Setters of MESSAGE_TYPE, IS_READ and MESSAGE_ADDED_ON also notify the
 * properties derived from them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using DraveTo.Core.Utility;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// Used to get the Home page Item
    /// </summary>
    public class HomePageItem : BaseModel
    {
        public string Name { set; get; }

        public string ImageName { set; get; }
        public string COunt { set; get; }

        public bool IsCountVisible
        {
            get
            {
                // Only the exact text "(00)" hides the badge along with blank text; "(0)" or "00"
                // still show it.
                if (string.IsNullOrWhiteSpace(COunt))
                    return false;
                else if (COunt.Equals("(00)"))
                    return false;
                else
                    return true;
            }
        }

    }

    /// <summary>
    /// Used to get the Message item
    /// </summary>
    public class MessageItem : BaseModel
    {
        public int MESSAGE_ID { set; get; }
        public int MESSAGE_INDEX { set; get; }
        private string _MESSAGE_TITLE;
        public string MESSAGE_TITLE
        {
            get => _MESSAGE_TITLE;
            set { _MESSAGE_TITLE = value; OnPropertyChanged(nameof(MESSAGE_TITLE)); }
        }
        private string _MESSAGE_CONTENT;
        /// <summary>
        /// Backed by _MESSAGE_CONTENT, whose name lacks the trailing S of the property.
        /// </summary>
        public string MESSAGE_CONTENTS
        {
            get { return _MESSAGE_CONTENT; }
            set { _MESSAGE_CONTENT = value; OnPropertyChanged(nameof(MESSAGE_CONTENTS)); }
        }
        private int _MESSAGE_TYPE;
        public int MESSAGE_TYPE
        {
            get { return _MESSAGE_TYPE; }
            set { _MESSAGE_TYPE = value; OnPropertyChanged(nameof(MESSAGE_TYPE));
               
                OnPropertyChanged(nameof(IS_READ_ICON_VISIBLE));
            }
        }
        private string _MESSAGE_ADDED_BY;
        public string MESSAGE_ADDED_BY
        {
            // Everything from the first "(" on is dropped, so "Name (Role)" reads as "Name " with
            // its trailing space kept; a null sender throws on Contains.
            get { if (_MESSAGE_ADDED_BY.Contains("("))
                    return _MESSAGE_ADDED_BY.Remove(_MESSAGE_ADDED_BY.IndexOf('('));
                else
                    return _MESSAGE_ADDED_BY;
            }
            set { _MESSAGE_ADDED_BY = value; OnPropertyChanged(nameof(MESSAGE_ADDED_BY)); }
        }
        private string _MESSAGE_ADDED_ON;
        public string MESSAGE_ADDED_ON
        {
            get { return _MESSAGE_ADDED_ON; }
            set { _MESSAGE_ADDED_ON = value; OnPropertyChanged(nameof(MESSAGE_ADDED_ON));OnPropertyChanged(nameof(MESSAGE_ADDED_DATE)); }
        }
        private bool _IS_READ;
        public bool IS_READ
        {
            get { return _IS_READ; }
            set { _IS_READ = value; OnPropertyChanged(nameof(IS_READ)); OnPropertyChanged(nameof(IS_READ_ICON_VISIBLE)); }
        }

        /// <summary>
        /// Show the icon when admin send the message
        /// </summary>
        public bool IS_READ_ICON_VISIBLE
        {
            get
            {
                // The unread icon shows only for inbox messages not yet read; every other message
                // type returns false whatever IS_READ holds.
                if (MESSAGE_TYPE == (int)EnumMessageType.InboxMessage)
                {
                    if (!IS_READ)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Convert the Time as a Date to show the list of item
        /// </summary>
        public string MESSAGE_ADDED_DATE
        {
            get
            {
                // Null or unparsable MESSAGE_ADDED_ON throws here; the date is compared with today
                // through their ToStringFormat("d") text rather than as DateTime values.
                var date = DateTime.Parse(MESSAGE_ADDED_ON);
                if (date.Date.ToStringFormat("d") == DateTime.Today.ToStringFormat("d"))
                {
                    // A message from today shows only its time in invariant culture, for example
                    // "3:05 PM"; older ones show their short date.
                    return Convert.ToDateTime(MESSAGE_ADDED_ON).ToString("h:mm tt", System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                    return date.Date.ToStringFormat("d");
            }
        }

    }
}
