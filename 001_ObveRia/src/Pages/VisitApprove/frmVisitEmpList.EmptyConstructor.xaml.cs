/*
 * Adds a parameterless constructor to the frmVisitEmpList page, with an empty body.
 */
using Acr.UserDialogs;
using ObveRia.BusinessLogicLayer;
using ObveRia.DataAccessObject;
using ObveRia.DataAccessObject.VisitClasses;
using ObveRia.Utility;
using ObveRia.ViewModels.VisitApprove;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmVisitEmpList : ContentPage
    {
        /// <summary>
        /// Only the implicit ContentPage base constructor runs here.
        /// </summary>
        public frmVisitEmpList()
        {
        }
    }
}
