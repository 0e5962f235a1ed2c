namespace FavTracker.Models
{
    public class FilmInfo
    {
        public string? Title { get; set; }
        public string? Poster { get; set; }
        public string? Imdb { get; set; }
        public int? Year { get; set; }
    }
}
