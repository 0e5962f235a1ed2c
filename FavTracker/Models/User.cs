namespace FavTracker.Models
{
    public class User
    {
        public User() { }

        public User(UserInfo ui)
        {
            Pseudo = ui.Pseudo;
            Password = ui.Password;
        }

        public string? Pseudo { get; set; }
        public string? Password { get; set; }
        public int Id { get; set; }
        public Role Role { get; set; }
        /// <summary>
        /// Les favoris qui portent l'Id de cet utilisateur.
        /// </summary>
        public List<Favorite> Favorites { get; set; } = new();
        // Non enregistrés : la base partagée avec l'API n'a pas ces colonnes.
        public DateTime LastConnexion { get; set; }
        public int NumberConnexion { get; set; }

        /// <summary>
        /// Lève WrongOrNotGivenPassword quand le mot de passe donné n'est pas le sien.
        /// </summary>
        public void CheckPassword(string? password)
        {
            if (password != Password)
            {
                throw new WrongOrNotGivenPassword();
            }
        }

        public override string ToString()
        {
            return Pseudo + " (" + Id + ") ";
        }
    }
}
