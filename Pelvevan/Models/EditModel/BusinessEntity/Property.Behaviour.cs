using Pelvevan.Models.Enums;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    public partial class Property
    {
        /// <summary>
        /// A business entity property for a base entity property, as promotion and the
        /// "Add more properties" dialog make it: label, input, search, list, domain and source set;
        /// a primary key is neither shown on input nor listed.
        /// </summary>
        public static Property FromBaseEntityProperty(Pelvevan.Models.EditModel.Property property)
        {
            var key = property.PrimaryKey;
            return new Property
            {
                BaseEntityPropertyName = property.BaseEntityPropertyName,
                Label = new Label { LabelText = property.Label?.LabelText ?? property.BaseEntityPropertyName },
                Input = new Input { ShowOnAddNew = !key, ShowOnUpdate = !key, EditableOnUpdate = !key },
                Search = new Search(),
                // The editor reads a list column as the text "True".
                List = new List { ListColumnField = key ? "False" : "True" },
                Domain = new Domain(),
                Source = new Source(),
            };
        }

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
