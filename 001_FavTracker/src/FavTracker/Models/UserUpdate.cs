namespace FavTracker.Models
{
    public class UserUpdate : UserInfo
    {
        public Role Role { get; set; }
    }
}
