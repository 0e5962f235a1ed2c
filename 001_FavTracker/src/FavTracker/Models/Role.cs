namespace FavTracker.Models
{
    public enum Role
    {
        User,
        Admin
    }
}
