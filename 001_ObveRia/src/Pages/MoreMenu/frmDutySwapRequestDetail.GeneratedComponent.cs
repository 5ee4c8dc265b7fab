#pragma warning disable 1591

namespace ObveRia.Pages.MoreMenu {
	[Xamarin.Forms.Xaml.XamlFilePathAttribute("Pages\\MoreMenu\\DutySwapRequest\\frmDutySwapRequestDetail.xaml")]
	public partial class frmDutySwapRequestDetail : Xamarin.Forms.ContentPage {
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.ImageButton btnSave;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.ImageButton btnUpdate;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.ImageButton btnDelete;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.StackLayout stkReviewApproverStatus;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label txtReviewApproverStatus;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.ImageButton btnReview;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.StackLayout EmpInfo;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label ApproverName;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label ApproverDesignation;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label labelFor;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label DutySwapDatePick;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.DatePicker DutySwapSelected_date;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Frame DutySwapFrame;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label lblDutySwapSelectedShift;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Image btnDutySwapshift;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label labelWith;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label SubstituteDatePick;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.DatePicker SubstituteSelected_date;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Frame SubstituteFrame;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label lblSubstituteSelectedShift;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Image btnSubstituteshift;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.StackLayout stkEmployee;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Telerik.XamarinForms.Input.RadAutoCompleteView EmployeeListView;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.StackLayout checkBoxType;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Telerik.XamarinForms.Primitives.RadCheckBox checkboxJob;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Telerik.XamarinForms.Primitives.RadCheckBox checkboxPersonal;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private SegmentedControl.FormsPlugin.Abstractions.SegmentedControl SegControl;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.StackLayout stkPadding;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private ObveRia.Controls.MultiLineLabelControl txtReason;
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private Xamarin.Forms.Label lblApprovedMessage;
		
		#line 1 "Pages\MoreMenu\DutySwapRequest\frmDutySwapRequestDetail.xaml"
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "6.0.154.0")]
		private void InitializeComponent() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(frmDutySwapRequestDetail));
			btnSave = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ImageButton>(this, "btnSave");
			btnUpdate = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ImageButton>(this, "btnUpdate");
			btnDelete = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ImageButton>(this, "btnDelete");
			stkReviewApproverStatus = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkReviewApproverStatus");
			txtReviewApproverStatus = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "txtReviewApproverStatus");
			btnReview = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ImageButton>(this, "btnReview");
			EmpInfo = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "EmpInfo");
			ApproverName = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "ApproverName");
			ApproverDesignation = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "ApproverDesignation");
			labelFor = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "labelFor");
			DutySwapDatePick = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "DutySwapDatePick");
			DutySwapSelected_date = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.DatePicker>(this, "DutySwapSelected_date");
			DutySwapFrame = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "DutySwapFrame");
			lblDutySwapSelectedShift = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblDutySwapSelectedShift");
			btnDutySwapshift = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "btnDutySwapshift");
			labelWith = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "labelWith");
			SubstituteDatePick = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "SubstituteDatePick");
			SubstituteSelected_date = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.DatePicker>(this, "SubstituteSelected_date");
			SubstituteFrame = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "SubstituteFrame");
			lblSubstituteSelectedShift = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblSubstituteSelectedShift");
			btnSubstituteshift = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "btnSubstituteshift");
			stkEmployee = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkEmployee");
			EmployeeListView = global::Xamarin.Forms.NameScopeExtensions.FindByName<Telerik.XamarinForms.Input.RadAutoCompleteView>(this, "EmployeeListView");
			checkBoxType = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "checkBoxType");
			checkboxJob = global::Xamarin.Forms.NameScopeExtensions.FindByName<Telerik.XamarinForms.Primitives.RadCheckBox>(this, "checkboxJob");
			checkboxPersonal = global::Xamarin.Forms.NameScopeExtensions.FindByName<Telerik.XamarinForms.Primitives.RadCheckBox>(this, "checkboxPersonal");
			SegControl = global::Xamarin.Forms.NameScopeExtensions.FindByName<SegmentedControl.FormsPlugin.Abstractions.SegmentedControl>(this, "SegControl");
			stkPadding = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkPadding");
			txtReason = global::Xamarin.Forms.NameScopeExtensions.FindByName<ObveRia.Controls.MultiLineLabelControl>(this, "txtReason");
			lblApprovedMessage = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblApprovedMessage");
		}
	}
}
