/*
 * Plain data holder pairing two strings with a mutable boolean selection flag.
 */
namespace ObveRia.Pages.MoreMenu
{
    public class LanguageType
    {
        public string LName { get; set; }
        public string icon { get; set; }
        public bool isSelected { get; set; }
    }
}
