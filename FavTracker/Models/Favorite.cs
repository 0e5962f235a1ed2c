/*
 * Links one user to one film by their Ids; ToString shows only its own Id.
 */
namespace FavTracker.Models
{
    public class Favorite
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public int FilmId { get; set; }

        public override string ToString()
        {
            return "(" + Id + ")";
        }
    }
}
