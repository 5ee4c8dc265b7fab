using System;

namespace ObveRia.Controls
{
    /// <summary>
    /// The outcome of ChangePasswordControl's save: whether it succeeded and the title and
    /// message to show.
    /// </summary>
    public class SaveClickedEventArgs : EventArgs
    {
        public bool IsSuccessful { get; set; }

        public string TitleMessage { get; set; }

        public string Message { get; set; }
    }
}
