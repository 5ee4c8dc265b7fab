/*
 * Pairs a name with an image URL; ToString returns the name, so text displays show it.
 */
namespace ObveRia.Models.Local
{
    public class SettingModel
    {
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }

}
