/*
 * Service contract for PayslipModel that adds a parameterless GetPayslipList returning a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.Payslip
{
    public interface IPayslipService : IBaseService<PayslipModel>
    {
        Task<string> GetPayslipList();
    }
}
