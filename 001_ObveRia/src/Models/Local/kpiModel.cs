/*
 * Holds only the name of a KPI group.
 */
namespace ObveRia.Models.Local
{
    public class kpiModel
    {
        public string KpiGroupName { get; set; }
    }
}
