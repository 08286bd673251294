/*
 * One caregiver badge line with label, value, image, visibility and font-size settings;
 * FormattedText joins label and value, so "Phone" and "555" give "Phone 555".
 */
namespace DraveTo.Core.Models.DataModels
{
    public  class CGBadgeDetailsItem
    {
        public string Label { set; get; }
        public string LabelValue { set; get; }

        public bool isImage { set; get; }

        public bool IsVisible { set; get; }

        public int FonSize { set; get; }

        public string FormattedText
        {
            get => string.Format("{0} {1}", Label, LabelValue);
        }

    }
}
