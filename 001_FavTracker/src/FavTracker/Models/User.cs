namespace FavTracker.Models
{
    public class User
    {
        public string? Pseudo { get; set; }
        public string? Password { get; set; }
        public int Id { get; set; }
        public Role Role { get; set; }

        public override string ToString()
        {
            return Pseudo + " (" + Id + ") ";
        }
    }
}
