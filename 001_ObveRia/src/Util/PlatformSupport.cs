using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObveRia
{
    /// <summary>
    /// Platform toast, reached through DependencyService.
    /// </summary>
    public interface ToastReal
    {
        void Show(string Message);
        void ShowSnackbar(string message, string Color);
    }
}

namespace ObveRia.Util
{
    /// <summary>
    /// Picker drawn by the platform renderer with the background named in Image.
    /// </summary>
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomPicker), string.Empty);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}

namespace ObveRia.Util.MyAndroidSupport
{
    public interface IMyAndroidSupport
    {
        /// <summary>The public Downloads folder as the platform's file object.</summary>
        object dowonloadFilePath();
    }
}

namespace ObveRia.Util.MyIOSSupport
{
    public interface IMyIOSSupport
    {
        void dowonloadFile(byte[] bytes);
    }

    public interface IMyIOSDirectoryPicker
    {
        Task<string> OpenDirectoryPicker();
    }
}

namespace ObveRia.Util.FaceDetectionUtil
{
    public interface ICheckFaceDetection
    {
    }
}

namespace ObveRia.Resources
{
    public interface ILocalize
    {
        System.Globalization.CultureInfo GetCurrentCultureInfo();
    }
}
