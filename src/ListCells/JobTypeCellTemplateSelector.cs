/*
 * Picks the header template for JObTypeItem entries flagged IsHeader and the regular job type
 * template for all others.
 */
using DraveTo.Core.ViewModels;
using Xamarin.Forms;

namespace DraveTo.ListCells
{
    public class JobTypeCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate JobTypeCell { get; set; }
        public DataTemplate JobTypeCellHeader { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // This is a direct cast, so an item of any other type throws.
            var itemValue = (JObTypeItem)item;
            if (itemValue.IsHeader)
            {
                return JobTypeCellHeader;
            }
            return this.JobTypeCell;

        }
    }
}
