namespace Pelvevan.Models.EditModel.BusinessEntity
{
    public partial class BaseEntity
    {
        /// <summary>
        /// Deep copy through a Newtonsoft JSON round trip (the change tracker is not copied), so
        /// the editor can change the copy and discard it.
        /// </summary>
        public BaseEntity Clone()
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(this);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<BaseEntity>(json);
        }
    }
}
