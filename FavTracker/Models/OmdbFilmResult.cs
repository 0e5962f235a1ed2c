namespace FavTracker.Models
{
    /// <summary>
    /// Un film tel qu'OMDb le décrit (?i=), ou une ligne de recherche, aux noms du JSON d'OMDb.
    /// </summary>
    public class OmdbFilmResult
    {
        public string? Title { get; set; }
        public string? Year { get; set; }
        public string? Rated { get; set; }
        public string? Released { get; set; }
        public string? Runtime { get; set; }
        public string? Genre { get; set; }
        public string? Director { get; set; }
        public string? Actors { get; set; }
        public string? Plot { get; set; }
        public string? Language { get; set; }
        public string? Country { get; set; }
        public string? Awards { get; set; }
        public string? Poster { get; set; }
        public string? imdbRating { get; set; }
        public string? imdbID { get; set; }
    }
}
