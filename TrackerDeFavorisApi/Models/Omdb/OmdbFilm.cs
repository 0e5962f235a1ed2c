/*
 * Holds one movie from an OMDb search reply, and SearchByTitle turns each one into a Film.
 */
using System.Text.Json.Serialization;

namespace TrackerDeFavorisApi.Models.Omdb;

public class OmdbFilm {

    [JsonPropertyName("Title")]
    public string Title { get; set; }

    [JsonPropertyName("Poster")]
    public string Poster { get; set; }

    /// <summary>
    /// Maps the JSON key imdbID onto ImdbId.
    /// </summary>
    [JsonPropertyName("imdbID")]
    public string ImdbId { get; set; }

    public override string ToString()
    {
        return $@" Titre du film : {Title}, Poster : {Poster}, Sites : {ImdbId}";
    }
}
