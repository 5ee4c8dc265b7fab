/*
 * Maps a message and a password; the password comes from the JSON key Password.
 */
using Newtonsoft.Json;

namespace ObveRia.Models.Local
{
    public class ResetPassword
    {
        [JsonProperty("message")]
        public string message { get; set; }
        [JsonProperty("Password")]
        public string password { get; set; }
    }
}
