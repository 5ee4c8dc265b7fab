#pragma warning disable 1591

using Xamarin.Forms;

namespace ObveRia.Pages.ClaimRequests.Filter {
    
    
    public partial class frmClaimFilterIosView : global::Xamarin.Forms.ContentView {

        private global::Xamarin.Forms.StackLayout FilterStack;
        private global::Xamarin.Forms.CollectionView RequestTypeCollectionView;
        private global::Xamarin.Forms.CollectionView LabelCollectionView;
        private global::Xamarin.Forms.StackLayout DOEGp;
        private global::Xamarin.Forms.Label FromDate;
        private global::ObveRia.Controls.CustomDatePicker FromDateSelected;
        private global::Xamarin.Forms.Label ToDate;
        private global::ObveRia.Controls.CustomDatePicker ToDateSelected;
        private global::Xamarin.Forms.Button RejectBtn;
        private global::Xamarin.Forms.Button ApproveBtn;

        private global::Xamarin.Forms.DataTemplate RequestTypeItemTemplate => CreateItemTemplate("RequestTypeName");

        private global::Xamarin.Forms.DataTemplate LabelItemTemplate => CreateItemTemplate("LabelName");

        private static global::Xamarin.Forms.DataTemplate CreateItemTemplate(string textPath) {
            return new global::Xamarin.Forms.DataTemplate(() => {
                var label = new global::Xamarin.Forms.Label {
                    FontSize = 10d,
                    HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                    VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center
                };
                label.SetBinding(global::Xamarin.Forms.Label.TextProperty, textPath);
                label.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, "TextColor");

                var frame = new global::Xamarin.Forms.Frame {
                    Margin = new global::Xamarin.Forms.Thickness(10d),
                    Padding = new global::Xamarin.Forms.Thickness(0d),
                    CornerRadius = 22f,
                    HeightRequest = 44d,
                    WidthRequest = 180d,
                    HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand,
                    VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                    Content = label
                };
                frame.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "Backgroundcolor");
                frame.SetDynamicResource(global::Xamarin.Forms.Frame.BorderColorProperty, "BorderColor");

                var stack = new global::Xamarin.Forms.StackLayout();
                stack.Children.Add(frame);
                return stack;
            });
        }

        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(frmClaimFilterIosView));
            this.FilterStack = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "FilterStack");
            this.RequestTypeCollectionView = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.CollectionView>(this, "RequestTypeCollectionView");
            this.LabelCollectionView = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.CollectionView>(this, "LabelCollectionView");
            this.DOEGp = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "DOEGp");
            this.FromDate = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "FromDate");
            this.FromDateSelected = global::Xamarin.Forms.NameScopeExtensions.FindByName<ObveRia.Controls.CustomDatePicker>(this, "FromDateSelected");
            this.ToDate = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "ToDate");
            this.ToDateSelected = global::Xamarin.Forms.NameScopeExtensions.FindByName<ObveRia.Controls.CustomDatePicker>(this, "ToDateSelected");
            this.RejectBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(this, "RejectBtn");
            this.ApproveBtn = global::Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Button>(this, "ApproveBtn");
        }
    }
}

#pragma warning restore 1591
