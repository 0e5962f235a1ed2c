/*
 * Wraps the Search array of an OMDb reply, and SearchByTitle treats null as invalid.
 */
using System.Text.Json.Serialization;

namespace TrackerDeFavorisApi.Models.Omdb;

public class OmdbSearchResponse
    {
        [JsonPropertyName("Search")]
        public List<OmdbFilm> OmdbFilms { get; set; }
    }
