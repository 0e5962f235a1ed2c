/*
 * User roles; AuthProvider writes the chosen name into the role claim.
 */
namespace FavTracker.Models
{
    public enum Role
    {
        User,
        Admin,
        Simple,
        Premium
    }
}
