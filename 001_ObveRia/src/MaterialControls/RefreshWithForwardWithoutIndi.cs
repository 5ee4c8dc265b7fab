using System;
using Xamarin.Forms;

namespace ObveRia.MaterialControls
{
    /// <summary>
    /// A pull-to-refresh container that shows no spinner of its own; ContentSizeChanged is raised
    /// when its content changes size (e.g. the list got more rows).
    /// </summary>
    public class RefreshWithForwardWithoutIndi : RefreshView
    {
        public event EventHandler ContentSizeChanged;

        protected override void OnPropertyChanging(string propertyName = null)
        {
            base.OnPropertyChanging(propertyName);
            if (propertyName == ContentProperty.PropertyName && Content != null)
                Content.SizeChanged -= OnContentSizeChanged;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ContentProperty.PropertyName && Content != null)
                Content.SizeChanged += OnContentSizeChanged;
        }

        void OnContentSizeChanged(object sender, EventArgs e)
        {
            ContentSizeChanged?.Invoke(this, e);
        }
    }
}
