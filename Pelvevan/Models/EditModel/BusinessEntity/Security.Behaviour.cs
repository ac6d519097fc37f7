namespace Pelvevan.Models.EditModel.BusinessEntity
{
    public partial class Security
    {
        /// <summary>
        /// True while nothing is configured: no create/retrieve/update/delete rule, no method
        /// deciding one, and no exceptions, filters or pre-checks.
        /// </summary>
        public bool IsDefault()
        {
            return string.IsNullOrEmpty(Create) && string.IsNullOrEmpty(Retrieve)
                && string.IsNullOrEmpty(Update) && string.IsNullOrEmpty(Delete)
                && CreateMethod == null && RetrieveMethod == null && UpdateMethod == null && DeleteMethod == null
                && (Exceptions?.Exception == null || Exceptions.Exception.Count == 0)
                && (Filters?.Filter == null || Filters.Filter.Count == 0)
                && (PreChecks?.PreCheck == null || PreChecks.PreCheck.Count == 0);
        }
    }
}
