using Pelvevan.Models.Enums;

namespace Pelvevan.Models.EditModel.Lookup
{
    public partial class LookUpEditModel
    {
        /// <summary>For the serializers.</summary>
        public LookUpEditModel()
        {
        }

        /// <summary>
        /// With isNew, an empty lookup ready to be filled in: its Id is the empty Guid (it gets a
        /// real one when it is saved) and it reads from an OleDB source with empty select, where
        /// and order-by lists.
        /// </summary>
        public LookUpEditModel(bool isNew)
        {
            if (!isNew) return;
            Id = Guid.Empty.ToString();
            Domain = new Domain
            {
                OleDB = new OleDB
                {
                    QueryExtensions = new QueryExtensions
                    {
                        Select = new LookupSelect(),
                        Where = new LookupWhere(),
                        OrderBy = new LookupOrderBy(),
                    }
                }
            };
        }

        /// <summary>
        /// Deep copy through a Newtonsoft JSON round trip; the copy has no change tracker.
        /// </summary>
        public LookUpEditModel Clone()
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(this);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<LookUpEditModel>(json);
        }

        /// <summary>
        /// The columns a lookup result has: the key and display columns of its OleDB source and
        /// every selected extra field, each once and in that order.
        /// </summary>
        public List<string> GetColumns()
        {
            var columns = new List<string>();
            var oleDb = Domain?.OleDB;
            if (oleDb == null) return columns;

            void Add(string column)
            {
                if (!string.IsNullOrWhiteSpace(column) && !columns.Contains(column)) columns.Add(column);
            }

            Add(oleDb.DataKeyColumnName);
            Add(oleDb.DisplayCodeColumnName);
            Add(oleDb.DisplayDataColumnName);
            var select = oleDb.QueryExtensions?.Select?.Append;
            if (select != null)
                foreach (var append in select) Add(append.FieldName);
            return columns;
        }
    }

    public partial class LookupAppend
    {
        /// <summary>Switches the sort direction of this order-by field between ascending and descending.</summary>
        public void ToggleOrderMode()
        {
            OrderDirection = OrderDirection == OrderModes.Ascending ? OrderModes.Descending : OrderModes.Ascending;
        }
    }
}
