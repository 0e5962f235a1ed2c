namespace FavTracker.Models
{
    /// <summary>
    /// Classe pour stocker le token
    /// </summary>
    public class UserAndJwt
    {
        public UserAndJwt() { }

        /// <summary>
        /// Un utilisateur sans jeton.
        /// </summary>
        public UserAndJwt(User user)
        {
            User = user;
        }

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

        /// <summary>
        /// Valide quand il porte un jeton ; l'utilisateur, lui, est vérifié à part (UserNotFilled).
        /// </summary>
        public bool Valide() => !string.IsNullOrEmpty(Token);
    }
}
