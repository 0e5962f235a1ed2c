namespace FavTracker.Models
{
    public class UserAndJwt
    {
        public User? User { get; set; }
        public string? Token { get; set; }
    }
}
