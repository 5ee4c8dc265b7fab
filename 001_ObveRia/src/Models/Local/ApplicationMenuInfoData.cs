/*
 * Keeps one static, app-wide collection of menu groups, created once by the static constructor;
 * only this class can replace it, but any code can edit its contents.
 */
using System.Collections.ObjectModel;

namespace ObveRia.Models.Local {
    public class ApplicationMenuInfoData {
        public ApplicationMenuInfoData() { }
        public static ObservableCollection<ApplicationMenuGroup> ApplicationMenuList { get; private set; }
        static ApplicationMenuInfoData() {
            ApplicationMenuList = new ObservableCollection<ApplicationMenuGroup>();
        }
    }
}
