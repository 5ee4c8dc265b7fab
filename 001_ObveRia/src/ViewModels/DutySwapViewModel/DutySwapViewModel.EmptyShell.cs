using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using ObveRia.Models.Local;
using Newtonsoft.Json;
using OBVERIA.ViewModels;

namespace ObveRia.ViewModels.DutySwapViewModel
{
    public partial class DutySwapViewModel : BaseViewModel
    {
    }
}
