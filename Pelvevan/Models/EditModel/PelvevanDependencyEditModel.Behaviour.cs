namespace Pelvevan.Models.EditModel
{
    public partial class PelvevanDependencyEditModel
    {
        /// <summary>
        /// Selects or clears this node; every node below it follows and is marked as selected by
        /// its parent (so it cannot be changed on its own while the parent is selected).
        /// </summary>
        public void ToggleChildren(bool selected)
        {
            IsSelected = selected;
            Indeterminate = false;
            if (Dependencies == null) return;
            foreach (var child in Dependencies)
                child.SelectByParent(selected);
        }

        private void SelectByParent(bool selected)
        {
            IsSelected = selected;
            IsSelectedByParent = selected;
            Indeterminate = false;
            if (Dependencies == null) return;
            foreach (var child in Dependencies)
                child.SelectByParent(selected);
        }

        /// <summary>
        /// The selected parts of this tree: this node (with everything below it) when it is
        /// selected, otherwise the selected subtrees of its children.
        /// </summary>
        public IEnumerable<PelvevanDependencyEditModel> GetSelectedTree()
        {
            if (IsSelected)
            {
                yield return this;
                yield break;
            }
            if (Dependencies == null) yield break;
            foreach (var child in Dependencies)
                foreach (var selected in child.GetSelectedTree())
                    yield return selected;
        }
    }
}
