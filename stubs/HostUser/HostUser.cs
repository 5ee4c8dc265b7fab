// Stand-in: the user's side of the host. There is no phone and no person here, so whatever asks
// the user (confirms, action sheets, prompts, date pickers, photo pickers, the web authenticator)
// takes the next answer from one queue that a test or an in-process driver fills; the program
// itself never fills it. Nothing queued means the user backs out. A push message reaches the phone
// through PushMessages.Send. What the host would show is written to stdout through HostLog and
// kept for a reader.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace HostUser
{
    public static class UserAnswers
    {
        static readonly ConcurrentQueue<object> answers = new ConcurrentQueue<object>();

        /// <summary>Queues what the user will answer to the next thing that asks.</summary>
        public static void Queue(object answer) => answers.Enqueue(answer);

        /// <summary>The next queued answer, or null when none is queued (the user backs out).</summary>
        public static object Take() => answers.TryDequeue(out var answer) ? answer : null;

        /// <summary>The next queued answer if it is a T; none queued, or another kind, is a back-out.</summary>
        public static T Take<T>() => Take() is T answer ? answer : default;

        public static void Clear()
        {
            while (answers.TryDequeue(out _)) { }
        }
    }

    public static class PushMessages
    {
        /// <summary>Raised for each push message that reaches the phone; the Android stand-in hands it to the app's messaging service.</summary>
        public static event Action<IDictionary<string, string>> Arrived;

        /// <summary>A push message with these data fields arrives, as the messaging service would deliver it.</summary>
        public static void Send(IDictionary<string, string> data) => Arrived?.Invoke(data);
    }

    public static class HostLog
    {
        static readonly List<string> lines = new List<string>();

        /// <summary>Raised with each line written, after it is kept.</summary>
        public static event Action<string> Written;

        /// <summary>Writes what the host shows, as "[kind] text", to stdout and keeps it.</summary>
        public static void Write(string kind, string text)
        {
            var line = $"[{kind}] {text}";
            lock (lines) lines.Add(line);
            Console.WriteLine(line);
            Written?.Invoke(line);
        }

        /// <summary>A copy of every line written so far.</summary>
        public static IReadOnlyList<string> Lines
        {
            get { lock (lines) return lines.ToArray(); }
        }
    }
}
