namespace FavTracker.Models
{
    /// <summary>
    /// La réponse d'OMDb à une recherche par titre (?s=).
    /// </summary>
    public class OmdbFilmList
    {
        public List<OmdbFilmResult>? Search { get; set; }
    }
}
