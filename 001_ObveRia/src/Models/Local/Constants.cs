namespace ObveRia.Models.Local
{
    /// <summary>
    /// Values shared by the models and pages.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The picture shown for an employee without a photo: a one-pixel grey PNG, as base64.
        /// </summary>
        public const string base64 = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGM4AAAAwgDBUl5XUQAAAABJRU5ErkJggg==";

        /// <summary>
        /// Flags kept for the whole session.
        /// </summary>
        public static class myglobal
        {
            /// <summary>Set when the overtime page should trim the navigation stack back to the root.</summary>
            public static bool pendingrequest;
        }
    }
}
