namespace Pelvevan.Models.EditModel
{
    public partial class Domain
    {
        /// <summary>"OleDB" or "OData" after the data source that is set; null when none is.</summary>
        public string GetDomainType()
        {
            if (OleDB != null) return "OleDB";
            if (OData != null) return "OData";
            return null;
        }

        /// <summary>
        /// The name of the source the data is read from: the OleDB table (or data source) or the
        /// OData resource (or service); empty when no source is set.
        /// </summary>
        public string GetSourceName()
        {
            if (OleDB != null)
                return !string.IsNullOrEmpty(OleDB.DataTableName) ? OleDB.DataTableName : OleDB.DataSourceName ?? string.Empty;
            if (OData != null)
                return !string.IsNullOrEmpty(OData.ResourceName) ? OData.ResourceName : OData.ServiceName ?? string.Empty;
            return string.Empty;
        }
    }
}
