/*
 * Two data holders filled entirely through their constructors: a menu entry that carries only a
 * name, and a help slide that pairs two text descriptions with an image height.
 */
namespace ObveRia.Models.Local
{
    public class HelpMenu
    {
        public string HelpMenuName { get; set; }

        public HelpMenu(string _HelpMenuName)
        {
            this.HelpMenuName = _HelpMenuName;
        }
    }

    public class HelpSlide
    {
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        /// <summary>
        /// Stored exactly as given, because the constructor applies no range check.
        /// </summary>
        public double ImageSlideHeight { get; set; }

        public HelpSlide(string description1, string description2, double imageslideheight)
        {
            this.Description1 = description1;
            this.Description2 = description2;
            this.ImageSlideHeight = imageslideheight;
        }
    }
}
