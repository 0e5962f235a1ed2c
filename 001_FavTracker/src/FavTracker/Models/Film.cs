namespace FavTracker.Models
{
    public class Film
    {
        public int Id { get; set; }
        public string? Title { get; set; }
        public string? Poster { get; set; }
        public string? ImdbId { get; set; }
        public int? Year { get; set; }
        public string? Plot { get; set; }
        public string? Released { get; set; }
        public string? Rating { get; set; }
        public override string ToString()
        {
            return Title + (Year != null ? " " + Year + " " : "") + "(" + Id + ")";
        }
    }
}
