/*
 * Service contract over AboutItemViewModel that adds PostCheckUser, which takes any dynamic object
 * and returns a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.ViewModels;

namespace ObveRia.Services.AttendanceRequestService
{
    public interface IAttendaceRequestService : IBaseService<AboutItemViewModel>
    {
        Task<string> PostCheckUser(dynamic obj);
    }
}
