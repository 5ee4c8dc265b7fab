/*
 * Pairs an approver name with an approve item as two settable strings.
 */
namespace ObveRia.Models.Local
{
    class ApproverPolicy
    {
        public string ApproverName { get; set; }
        public string ApproveItem { get; set; }

    }
}
