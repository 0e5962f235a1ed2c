using System.Text.Json.Serialization;

namespace FavTracker.Models
{
    /// <summary>
    /// Classe pour modification d'un utilisateur en tant qu'admin
    /// </summary>
    public class UserUpdate : UserInfo
    {
        public Role Role { get; set; }
        /// <summary>
        /// Pseudo and password are passed to UserInfo; only Role is set here.
        /// </summary>
        public UserUpdate(string pseudo, string password, Role role) : base(pseudo, password)
        {
            this.Role = role;
        }
    }
}
