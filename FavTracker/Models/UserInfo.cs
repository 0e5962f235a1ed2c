/*
 * Carries an optional pseudo and password, which User's constructor copies into a new User.
 */
namespace FavTracker.Models
{
    public class UserInfo
    {
        public UserInfo() { }

        public UserInfo(string? pseudo, string? password)
        {
            Pseudo = pseudo;
            Password = password;
        }

        public string? Pseudo { get; set; }
        public string? Password { get; set; }
    }
}
