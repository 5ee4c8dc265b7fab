// Stand-in for Xamarin.Essentials' MediaPicker and WebAuthenticator: what the user picks or signs
// in with is the next answer in HostUser.UserAnswers (a photo's file path; the authenticator's
// callback properties as a dictionary, the callback Uri, or true: the user signs in on the page
// the browser opens, which sends it back to the callback). Nothing queued means the user backed
// out: the picker answers null and the authenticator throws TaskCanceledException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using HostUser;

namespace Xamarin.Essentials
{
    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync() => Task.FromResult(Answer("camera"));

        public static Task<FileResult> PickPhotoAsync() => Task.FromResult(Answer("gallery"));

        static FileResult Answer(string what)
        {
            var path = UserAnswers.Take<string>();
            HostLog.Write(what, path == null ? "cancelled" : path);
            return path == null ? null : new FileResult(path);
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        /// <summary>Settable, as the app renames the result; the file read stays FullPath.</summary>
        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public static class WebAuthenticator
    {
        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            HostLog.Write("browser", url.ToString());
            switch (UserAnswers.Take())
            {
                case IDictionary<string, string> properties:
                    return Task.FromResult(new WebAuthenticatorResult(new Dictionary<string, string>(properties)));
                case Uri callback:
                    return Task.FromResult(new WebAuthenticatorResult(ParseCallback(callback)));
                case true:
                    return SignInOnPage(url, callbackUrl);
                default:
                    return Task.FromException<WebAuthenticatorResult>(new TaskCanceledException("The user closed the sign-in page."));
            }
        }

        /// <summary>The user signs in on the page the browser opens: its redirects are followed until
        /// one goes to the callback scheme; a page that never sends the browser back is closed.</summary>
        static async Task<WebAuthenticatorResult> SignInOnPage(Uri url, Uri callbackUrl)
        {
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                for (var hops = 0; hops < 10; hops++)
                {
                    var page = await browser.GetAsync(url).ConfigureAwait(false);
                    if (page.Headers.Location == null) break;
                    url = page.Headers.Location.IsAbsoluteUri ? page.Headers.Location : new Uri(url, page.Headers.Location);
                    if (url.Scheme == callbackUrl.Scheme)
                        return new WebAuthenticatorResult(ParseCallback(url));
                }
            throw new TaskCanceledException("The user closed the sign-in page.");
        }

        /// <summary>The query and fragment parameters of the callback Uri.</summary>
        static Dictionary<string, string> ParseCallback(Uri callback)
        {
            var properties = new Dictionary<string, string>();
            var text = callback.Query.TrimStart('?') + "&" + callback.Fragment.TrimStart('#');
            foreach (var pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(at < 0 ? pair : pair.Substring(0, at));
                properties[key] = at < 0 ? "" : Uri.UnescapeDataString(pair.Substring(at + 1).Replace('+', ' '));
            }
            return properties;
        }
    }

    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(Dictionary<string, string> properties) => Properties = properties;

        public Dictionary<string, string> Properties { get; }
    }
}
