/*
 * Adds a new family member or edits an existing one, depending on whether the caller passes a
 * FamilyModel. When a model is passed, the constructor fills the entries, pickers, date, gender
 * images and counter from it and wires the save button to EditFamily. When null is passed, it
 * starts a fresh model and wires SaveFamily instead. The picker handlers keep the chosen
 * ComboValue in combovalue and statusvalue, and the save and edit methods copy these, with the
 * entry fields, into FM1. Both methods then dim the page, call the view model on the main thread,
 * pop the page, toast the returned text and restore the page's look.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.ViewModels.FamilyPage;
using System;
using System.Resources;
using System.Text;
using Telerik.XamarinForms.Input;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reflection;

namespace ObveRia.Pages.EmployeeProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmFamilyEdit : ContentPage
    {
        public int FamilyEditorAdd1;
        /// <summary>
        /// The model being built or edited, shared by the constructor, the gender handlers and the
        /// save and edit methods, which write the form values into it before passing it to the view
        /// model.
        /// </summary>
        public FamilyModel FM1 = new FamilyModel();
        public FamilyViewModel FMViewModel;
        /// <summary>
        /// These hold the last ComboValue picked in the relation and status pickers and stay null
        /// until the user changes a selection, which EditFamily uses to keep the stored values.
        /// </summary>
        public string combovalue;
        public string statusvalue;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// These copies of the resource manager and culture are used by the save and edit catch
        /// blocks to look up the "FillForm" message.
        /// </summary>
        private dynamic resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        private dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        public frmFamilyEdit(int FamilyEditorAdd, FamilyModel FM)
        {
            ResourceManager resmgr = new ResourceManager(ResourceId,
            typeof(TranslateExtension).GetTypeInfo().Assembly);

            var ci = CrossMultilingual.Current.CurrentCultureInfo;
            InitializeComponent();
            try
            {
                FamilyEditorAdd1 = FamilyEditorAdd;
                FM1 = FM;
                // The view model is built from the passed model, which may be null, and becomes
                // the page's BindingContext before the mode branch runs.
                BindingContext = FMViewModel = new FamilyViewModel(FM);
                if (FM1 != null)
                {
                    // Edit mode attaches the handler once per page instance, so each click runs
                    // EditFamily.
                    SaveorEdit.Clicked += (s,se) => { EditFamily(); };
                    FamilyMemberTitle.Text = "Edit Family Member";
                    FamilyMemberName.Text = FM1.DependentName;
                    FamilyNRC.Text = FM1.NRC;
                    CountLabel.Text = FM1.Count.ToString();
                    if (FM1.Relation == null)
                    {
                        FM1.Relation = FM1.Relation;
                    }
                    else
                    {
                        char[] relationArry = FM1.Relation.ToCharArray();
                        relationArry[0] = Char.ToUpper(relationArry[0]);
                          // ComboValue is set to the relation text before the model is selected in
                          // the relation picker; the status branch below then sets ComboValue to
                          // the status.
                          FM1.ComboValue = FM1.Relation;
                        FamilyRelation.SelectedItem = FM1;
                    }
                    FamilyRemark.Text = FM1.Remark;
                    if (FM1.Status == null)
                    {
                        FM1.Status = FM1.Status;
                    }
                    else
                    {
                        // The first letter of Status is upper-cased, so "active" becomes "Active";
                        // an empty string throws at index 0 and the surrounding try ends the setup
                        // there.
                        char[] relationArry = FM1.Status.ToCharArray();
                        relationArry[0] = Char.ToUpper(relationArry[0]);
                        FM1.Status = new String(relationArry);
                        FM1.ComboValue = FM1.Status;
                        FamilyStatus.SelectedItem = FM1;
                    }

                    FamilyDOB.Date = Convert.ToDateTime(FM1.DOB);
                    // Gender false is male and true is female, the same encoding the Male and
                    // Female handlers write.
                    if (FM1.Gender == false)
                    {
                        //male
                        MaleClick.Source = "Checked.png";
                        FemaleClick.Source = "Unchecked.png";
                    }
                    else
                    {
                        //female
                        MaleClick.Source = "Unchecked.png";
                        FemaleClick.Source = "Checked.png";
                    }
                }
                else
                {
                    SaveorEdit.Clicked += (s, se) => { SaveFamily(); };
                    // Add mode replaces the null with a fresh model that defaults to male.
                    FM1 = new FamilyModel();
                    FM1.Gender = false;
                    // The title is looked up under the key "Add Family Member" in the current
                    // culture, using the local resource manager.
                    FamilyMemberTitle.Text = resmgr.GetString("Add Family Member", ci);
                }
            }
            catch (Exception)
            {
            }
        }


        //Back Button
        async void BackButton(object sender, EventArgs e)
        {
             // Pops this page from the Shell navigation stack without saving anything.
             await Shell.Current.Navigation.PopAsync();
        }


        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {

        }

        //when click Gender : Male
        private void Male(object sender, EventArgs e)
        {
            MaleClick.Source = "Checked.png";
            FemaleClick.Source = "Unchecked.png";
            FM1.Gender = false;
        }

        //when click Gender : Female
        private void Female(object sender, EventArgs e)
        {
            FemaleClick.Source = "Checked.png";
            MaleClick.Source = "Unchecked.png";
            FM1.Gender = true;
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Reloads the relation and status picker lists each time the page appears.
            FMViewModel.LoadComboCommand.Execute(null);
            FMViewModel.LoadStatusCommand.Execute(null);
        }

        private void RadListPicker_SelectionChanged(object sender, EventArgs e)
        {
            // The picker items are FamilyModel objects, and only the chosen item's ComboValue is
            // kept for the next save.
            FamilyModel value = (FamilyModel)((RadListPicker)sender).SelectedItem;
            combovalue = value.ComboValue;
        }

        private void StatusPicker_SelectionChanged(object sender, EventArgs e)
        {
            FamilyModel value = (FamilyModel)((RadListPicker)sender).SelectedItem;
            statusvalue = value.ComboValue;
        }

        //save 
        private void SaveFamily()
        {
            try
            {
                // The page is dimmed while saving and restored after the toast or in the catch.
                BackgroundColor = Color.Gray;
                MainStackLayout.Opacity = 0.4;
                FM1.DependentName = FamilyMemberName.Text;
                FM1.NRC = FamilyNRC.Text;
                // In add mode, Relation and Status stay null unless the user picked from each
                // picker.
                FM1.Relation = combovalue;
                FM1.Remark = FamilyRemark.Text;
                FM1.Status = statusvalue;
                FM1.DOB = FamilyDOB.Date;
                // A label that is not numeric throws FormatException here, which leads to the
                // "FillForm" toast.
                FM1.Count = Convert.ToInt32(CountLabel.Text);

                // The view model call, navigation and toast run as a queued main-thread action, so
                // exceptions inside it are not caught by this try; only failures while copying the
                // form fields reach the catch.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string Result = FMViewModel.Save(FM1);
                  
                    await Shell.Current.Navigation.PopAsync();
                    DependencyService.Get<ToastReal>().Show(Result);
                    BackgroundColor = Color.White;
                    MainStackLayout.Opacity = 1;
                }
                );
            }
            catch (Exception)
            {
                // Gets the "FillForm" text for the current culture and shows it as a toast.
                string message = resmgr.GetString("FillForm", ci);
                Device.BeginInvokeOnMainThread(async () =>
                {

                    DependencyService.Get<ToastReal>().Show(message);
                }
                );
                BackgroundColor = Color.White;
                MainStackLayout.Opacity = 1;
            }
        }

        //edit 
        private void EditFamily()
        {
            try
            {
                BackgroundColor = Color.Gray;
                MainStackLayout.Opacity = 0.4;

                FM1.DependentName = FamilyMemberName.Text;
                FM1.NRC = FamilyNRC.Text;
                // Null means the relation picker was not changed since the page opened, so the
                // stored relation is kept.
                if (combovalue == null)
                {
                    FM1.Relation = FM1.Relation;
                }
                else
                {
                    FM1.Relation = combovalue;
                }

                FM1.Remark = FamilyRemark.Text;
                // The same rule applies to status: a null value keeps the status loaded in the
                // constructor.
                if (statusvalue == null)
                {
                    FM1.Status = FM1.Status;
                }
                else
                {
                    FM1.Status = statusvalue;
                }
                FM1.DOB = FamilyDOB.Date;
                FM1.Count = Convert.ToInt32(CountLabel.Text);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string Result = FMViewModel.Edit(FM1);
                    
                    await Shell.Current.Navigation.PopAsync();
                    DependencyService.Get<ToastReal>().Show(Result);
                    BackgroundColor = Color.White;
                    MainStackLayout.Opacity = 1;
                }
                );
            }
            catch (Exception)
            {
                string message = resmgr.GetString("FillForm", ci);
                Device.BeginInvokeOnMainThread(async () =>
                {

                    DependencyService.Get<ToastReal>().Show(message);
                }
                );
                BackgroundColor = Color.White;
                MainStackLayout.Opacity = 1;
            }
        }


        //Click plus Or minus button
        private void IncreaseOrDecrease(object sender, EventArgs e)
        {
            // CommandParameter picks the direction, where "Plus" adds one and any other value
            // subtracts. For example, a label of 2 with minus becomes 1, and a label of 0 with
            // minus stays 0.
            var plusMinusStatus = ((ImageButton)sender).CommandParameter.ToString();
            var count = Convert.ToInt32(CountLabel.Text);
            if (count >= 0)
            {
                if (plusMinusStatus.Equals("Plus"))
                {
                    count += 1;
                    CountLabel.Text = count.ToString();
                }
                else
                {
                    if (count == 0)
                    {
                        count = 0;
                        CountLabel.Text = count.ToString();
                    }
                    else
                    {
                        count -= 1;
                        CountLabel.Text = count.ToString();
                    }

                }
            }
            else
            {
                // A negative count is reset to 0 whichever button was pressed.
                CountLabel.Text = "0";
            }



        }


    }
}
