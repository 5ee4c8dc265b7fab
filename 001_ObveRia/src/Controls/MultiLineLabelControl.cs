using Xamarin.Forms;

namespace ObveRia.Controls
{
    /// <summary>
    /// Long text shown over as many lines as it needs: an Editor that grows with its text and is
    /// read-only when IsReadOnly is set.
    /// </summary>
    public class MultiLineLabelControl : Editor
    {
        public MultiLineLabelControl()
        {
            AutoSize = EditorAutoSizeOption.TextChanges;
        }
    }
}
