/*
 * Holds OMDb's reply for one movie looked up by IMDb ID, and GetByImdbId builds a Film from it,
 * taking the rating from the Rotten Tomatoes entry in Notes.
 */
using System.Text.Json.Serialization;

namespace TrackerDeFavorisApi.Models.Omdb;

public class OmdbFilmDetail {

    [JsonPropertyName("Title")]
    public string Title { get; set; }

    [JsonPropertyName("Poster")]
    public string Poster { get; set; }

    /// <summary>
    /// GetByImdbId treats a null ImdbId as an invalid reply.
    /// </summary>
    [JsonPropertyName("imdbID")]
    public string ImdbId { get; set; }

    /// <summary>
    /// Year is kept as text here. GetByImdbId converts it to an int.
    /// </summary>
    [JsonPropertyName("Year")]
    public string Year { get; set; }

    [JsonPropertyName("Plot")]
    public string Plot { get; set; }

    [JsonPropertyName("Released")]
    public string Released { get; set; }

    [JsonPropertyName("Ratings")]
        public List<OmdbFilmRating> Notes { get; set; }
}

public class OmdbFilmRating {

        public string Source { get; set; }

        public string Value { get; set; }
}
