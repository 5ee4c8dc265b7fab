/*
 * A list of menu entries that is itself observable, carrying a group id, parent id and header
 * name; the constructor sets only those and adds no entries.
 */
using System.Collections.ObjectModel;

namespace ObveRia.Models.Local {
    public class ApplicationMenuGroup : ObservableCollection<ApplicationMenu> {
        public ApplicationMenuGroup(int id, int parentid, string menuname) {
            GroupMenuID = id;
            GroupParentID = parentid;
            GroupMenuName = menuname;
        }
        public int GroupMenuID { get; set; }
        public int GroupParentID { get; set; }
        public string GroupMenuName { get; set; }
    }
}
