namespace Pelvevan.Models.EditModel.CopyAction
{
    public partial class CopyActionEditModel
    {
        /// <summary>
        /// A copy action with empty constraint, method and transformation lists (the screens add
        /// to them); no Id and no security until set.
        /// </summary>
        public CopyActionEditModel()
        {
            VisibleConstraints = new ConstraintsEditModel();
            EnableConstraints = new ConstraintsEditModel();
            PreMethods = new PreMethods();
            Transformations = new Transformations();
            PostMethods = new PostMethods();
        }

        /// <summary>
        /// A new, empty copy action whose changes are recorded by the given tracker. Its Id is
        /// the empty Guid until it is saved; its security, constraint, method and transformation
        /// lists start empty so the screens can add to them.
        /// </summary>
        public CopyActionEditModel(IChangeTracker changeTracker)
        {
            Id = Guid.Empty.ToString();
            Security = new Pelvevan.Models.EditModel.Controller.Security();
            VisibleConstraints = new ConstraintsEditModel();
            EnableConstraints = new ConstraintsEditModel();
            PreMethods = new PreMethods();
            Transformations = new Transformations();
            PostMethods = new PostMethods();
            AttachTracker(changeTracker, true);
        }

        /// <summary>
        /// Deep copy through a Newtonsoft JSON round trip; the copy has no change tracker.
        /// </summary>
        public CopyActionEditModel Clone()
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(this);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<CopyActionEditModel>(json);
        }
    }
}
