using System.Collections.Generic;

namespace Pelvevan.Vru.Models
{
    /// <summary>
    /// A directory as a file manager tree shows it: whether it is highlighted (the current
    /// selection or a search hit) and the directories below it.
    /// </summary>
    public class DirectoryEditModel
    {
        public bool IsHighlighted { get; set; }

        public List<DirectoryEditModel> SubDirectories { get; set; } = new List<DirectoryEditModel>();
    }
}
