/*
 * Holds a menu entry with its URL, position and sort order; a ParentId lets entries nest under
 * another entry.
 */
namespace LogicTier.Models
{
    public class Menu
    {
        public int MenuId { get; set; }
        public int? ParentId { get; set; }
        public string MenuName { get; set; }
        public string Url { get; set; }
        public string Position { get; set; }
        public int SortOrder { get; set; }
    }
}
