using Pelvevan.Models.Enums;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    public partial class Property
    {
        /// <summary>
        /// Steps the sort order of this property: none, ascending, descending, none again.
        /// </summary>
        public void ToggleOrderMode()
        {
            if (Order == null)
            {
                Order = new Pelvevan.Models.EditModel.CopyAction.Order { OrderMode = OrderModes.Ascending };
            }
            else if (Order.OrderMode == OrderModes.Ascending)
            {
                Order.OrderMode = OrderModes.Descending;
            }
            else
            {
                Order = null;
            }
        }
    }
}
