namespace FavTracker.Models
{
    public class UserInfo
    {
        public string? Pseudo { get; set; }
        public string? Password { get; set; }
    }
}
