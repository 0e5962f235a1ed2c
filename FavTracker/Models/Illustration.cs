namespace FavTracker.Models
{
    /// <summary>
    /// Une image d'un film (son affiche chez OMDb).
    /// </summary>
    public class Illustration
    {
        public int FilmId { get; set; }
        public string? url { get; set; }
    }
}
