/*
 * Holds a single filter name, with no behavior of its own.
 */
namespace ObveRia.Models.Local
{
    public class SearchingforPagesModel
    {
        public string Filtername { get; set; }
    }
}
