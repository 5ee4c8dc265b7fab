/*
 * Describes one menu entry: its id, its parent's id for grouping, display name, target controller,
 * icon, permission and three colored badge counts.
 */
namespace ObveRia.Models.Local {
    public class ApplicationMenu {
        /// <summary>
        /// Copies every argument into its property; badges stay hidden with zero counts unless the
        /// trailing optional arguments are given.
        /// </summary>
        public ApplicationMenu(int menu_id, int parent_id, string menu_name, string controller_name, string icon, bool menu_type, string permission, bool show_badge = false, int badge_count_red = 0, int badge_count_green = 0, int badge_count_blue = 0) {
            this.MenuID = menu_id;
            this.ParentID = parent_id;
            this.MenuName = menu_name;
            this.ControllerName = controller_name;
            this.Icon = icon;
            this.MenuType = menu_type;
            this.Permission = permission;
            this.ShowBadge = show_badge;
            this.BadgeCountRed = badge_count_red;
            this.BadgeCountGreen = badge_count_green;
            this.BadgeCountBlue = badge_count_blue;
        }
        public int MenuID { get; set; }
        public int ParentID { get; set; }
        public string MenuName { get; set; }
        public string ControllerName { get; set; }
        public string Icon { get; set; }
        public bool MenuType { get; set; }
        public string Permission { get; set; }
        public bool ShowBadge { get; set; }
        public int BadgeCountRed { get; set; }
        public int BadgeCountGreen { get; set; }
        public int BadgeCountBlue { get; set; }
    }
}
