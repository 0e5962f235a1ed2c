using System.Text.Json.Serialization;

namespace FavTracker.Models
{
    /// <summary>
    /// Classe pour stocker le token
    /// </summary>
    public class UserAndJwt
    {
        public UserAndJwt(User user, string token)
        {
            User = user;
            Token = token;
        }

        /// <summary>
        /// Both properties are nullable and settable, so callers check them before use.
        /// </summary>
        public User? User { get; set; }

        public string? Token { get; set; }
        
    }
}
