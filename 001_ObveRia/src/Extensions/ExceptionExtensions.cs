/*
 * Formats an exception as one debug line: "EXCEPTION:", the caller's full type name, the message,
 * then the stack trace after a pipe.
 */
using System;

namespace ObveRia.Extensions {
    public static class ExceptionExtensions {
        /// <summary>
        /// Uses the runtime type of the passed object, so a null caller throws; an exception that
        /// was never thrown has a null stack trace, which prints as nothing.
        /// </summary>
        public static string ToFormattedDebugMessage(this Exception ex, object callingClass) =>
            $"EXCEPTION: {callingClass.GetType().FullName}: {ex.Message}  |  {ex.StackTrace}";

        public static string ToFormattedDebugMessage(this Exception ex, Type callingClassType) =>
            $"EXCEPTION: {callingClassType.FullName}: {ex.Message}  |  {ex.StackTrace}";

        public static void WriteFormattedMessageToDebugConsole(this Exception ex, object callingClass) {
        }

        public static void WriteFormattedMessageToDebugConsole(this Exception ex, Type callingClassType) {
        }
    }
}
