/*
 * Service contract for forgotpassword items; it adds nothing to IBaseService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;

namespace ObveRia.Services.ForgotPasswordService
{
    public interface IforgotpasswordService : IBaseService<forgotpassword> { }
}
