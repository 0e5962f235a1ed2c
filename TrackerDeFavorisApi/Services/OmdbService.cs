using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using TrackerDeFavorisApi.Models;
using TrackerDeFavorisApi.Models.Omdb;

namespace TrackerDeFavorisApi.Services;

/// <summary>
/// La classe OmdbService permet d’interroger l’API "Open Movie Database" et d'en extraire des données.
/// </summary>
public class OmdbService
    {
        private readonly string apiKey;
        private readonly string baseUrl;
        /// <summary>
        /// Le constructeur de OmdbService récupère la clé APIKey située dans les variables d’environnements et la stocke dans
        /// un attribut privé.
        /// </summary>
        public OmdbService(IConfiguration configuration)
        {
            // apiKey stays null when the "APIKey" setting is missing.
            apiKey = configuration["APIKey"];
            // L'adresse d'OMDb est un réglage (OmdbUrl), OMDb lui-même par défaut.
            baseUrl = configuration["OmdbUrl"] ?? "https://www.omdbapi.com/";
        }

    /// <summary>
    /// Executer une requête à OMDB pour rechercher des films selon leurs titre.
    /// </summary>
    /// <param name="title">Le titre du film.</param>
    /// <returns>Une liste de films (Film) contenant ImDB ID, Title et Poster, une liste null sinon.</returns>
    /// <exception cref="InvalidOperationException">Erreur de type si la réponse de l'API est nulle.</exception>
    /// <exception cref="HttpRequestException">Erreur de type si la requête à OMDB a échoué.</exception>
    public async Task<List<Film>> SearchByTitle(string title)
    {
        using var client = new HttpClient();
        try
        {
        // The title is escaped so spaces or '&' cannot break the query. A null title becomes an
        // empty search. Only the first page of results is requested.
        var response = await client.GetAsync($"{baseUrl}?s={Uri.EscapeDataString(title ?? "")}&page=1&type=movie&apikey={apiKey}");
        try
        {
        var res = await response.Content.ReadAsStringAsync();
        OmdbSearchResponse omdbResult = JsonSerializer.Deserialize<OmdbSearchResponse>(res);
        // A body without a "Search" array leaves OmdbFilms null. That case and a null result both
        // end in a null return, never an empty list.
        if (omdbResult == null || omdbResult.OmdbFilms == null)
        {
            throw new InvalidOperationException("La réponse de l'API OMDB est nulle ou invalide!!!!!!");
        }
        // Year, plot, release date and rating stay null in search results. Only GetByImdbId fills
        // them.
        return omdbResult.OmdbFilms.Select(film => new Film(film.Title, film.ImdbId, film.Poster, null, null, null, null)).ToList();
        }
        catch (InvalidOperationException)
        {
            Console.WriteLine("La réponse de l'API OMDB est nulle ou invalide!!!!!!");
            return null;
        }
        }
        catch (HttpRequestException e)
        {
            // GetAsync throws this only when no response arrives. A reply with an error status
            // still goes on to parsing.
            Console.WriteLine("La requête à OMDB a échoué avec le code d'état HTTP : " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Executer une requête à OMDB pour rechercher un film selon son ID IMDB.
    /// </summary>
    /// <param name="id">L'ID IMDB du film.</param>
    /// <returns>Un objet film contenant ImDB ID, Title, Release Date, Rating et Poster, un objet null sinon.</returns>
    /// <exception cref="InvalidOperationException">Erreur de type si la réponse de l'API est nulle.</exception>
    /// <exception cref="HttpRequestException">Erreur de type si la requête à OMDB a échoué.</exception>
    public async Task<Film> GetByImdbId(string id)
    {
        using var client = new HttpClient();
        try
        {
        var response = await client.GetAsync($"{baseUrl}?i={id}&page=1&type=movie&apikey={apiKey}");
        var res = await response.Content.ReadAsStringAsync();
        try
        {
        OmdbFilmDetail omdbResult = JsonSerializer.Deserialize<OmdbFilmDetail>(res);
        // Une réponse d'erreur d'OMDb (identifiant inconnu) n'a pas d'imdbID : elle est invalide aussi.
        if (omdbResult == null || omdbResult.ImdbId == null)
        {
            throw new InvalidOperationException("La réponse de l'API OMDB est nulle ou invalide!!!!!!");
        }
        // Only the "Rotten Tomatoes" source counts as the rating. When it is absent, "inconnu" is
        // stored instead.
        if (omdbResult.Notes == null || !omdbResult.Notes.Any(u => u.Source == "Rotten Tomatoes"))
        {
            // Year text that is not a plain integer (a range such as "1967–1968", "N/A" or none)
            // leaves Year null.
            return new Film(omdbResult.Title, omdbResult.ImdbId, omdbResult.Poster, int.TryParse(omdbResult.Year, out int year) ? year : null, omdbResult.Plot, omdbResult.Released, "inconnu");
        }
        // If several Rotten Tomatoes entries exist, the first one is used.
        return new Film(omdbResult.Title, omdbResult.ImdbId, omdbResult.Poster, int.TryParse(omdbResult.Year, out int yearAvecRote) ? yearAvecRote : null, omdbResult.Plot, omdbResult.Released, omdbResult.Notes.Where(u => u.Source == "Rotten Tomatoes").ToList()[0].Value);
        }
        catch (InvalidOperationException)
        {
            Console.WriteLine("La réponse de l'API OMDB est nulle ou invalide!!!!!!.");
            return null;
        }
        }
        catch (HttpRequestException e)
        {
            Console.WriteLine("La requête à OMDB a échoué avec le code d'état HTTP : " + e.Message);
            return null;
        }
    }
}
