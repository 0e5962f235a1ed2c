using FavTracker.Services;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace FavTracker.Models
{
    /// <summary>
    /// Représente la structure d'un film provenant de la base de donnée de l'API
    /// Les propriétés possèdent la même nomenclature que le JSON de l'API
    /// </summary>
    public class Film
    {
        /// <summary>
        /// The constructor does not set Id, so it stays 0 until assigned.
        /// </summary>
        public int Id { get; set; }
       
        public string Title { get; set; }

        public string Poster { get; set; }

        public string ImdbId { get; set; } 

        /// <summary>
        /// Year may be null, and ToString then shows it empty.
        /// </summary>
        public int? Year { get; set; }

        public string? Plot { get; set; }

        public string? Released { get; set; }

        /// <summary>
        /// Rating is kept as text, exactly as received, and is not parsed.
        /// </summary>
        public string? Rating { get; set; }

        // Détails d'OMDb que la base partagée avec l'API n'enregistre pas.
        public string? Director { get; set; }
        public string? Actor { get; set; }
        public string? Genre { get; set; }
        public string? Rated { get; set; }
        public string? Runtime { get; set; }
        public string? Language { get; set; }
        public string? Awards { get; set; }
        public string? Country { get; set; }
        /// <summary>
        /// L'Id de l'utilisateur qui a importé le film.
        /// </summary>
        public int? tenantId { get; set; }
        public List<Illustration> illustration { get; set; } = new();

        /// <summary>
        /// Crée une instance Film 
        /// </summary>
        /// <param name="title">Titre du film</param>
        /// <param name="imdbId">Id Imdb du film</param>
        /// <param name="poster">Lien vers le poster du film</param>
        /// <param name="year">Année de sorite du film</param>
        [JsonConstructor]
        public Film(string title, string imdbId, string poster, int? year, string plot, string released, string rating)
        {
            // Each argument is stored as given; no value is checked for null or empty.
            this.Title = title;
            this.Poster = poster;
            this.ImdbId = imdbId;
            this.Year = year;
            Plot = plot;
            Released = released;
            Rating = rating;
        }

        /// <summary>
        /// Crée un film à partir du détail d'OMDb, importé par l'utilisateur donné
        /// </summary>
        public Film(OmdbFilmResult m, User? user)
            : this(m.Title!, m.imdbID!, m.Poster!, int.TryParse(m.Year, out int year) ? year : null, m.Plot!, m.Released!, m.imdbRating!)
        {
            Director = m.Director;
            Actor = m.Actors;
            Genre = m.Genre;
            Rated = m.Rated;
            Runtime = m.Runtime;
            Language = m.Language;
            Awards = m.Awards;
            Country = m.Country;
            tenantId = user?.Id;
            illustration.Add(new Illustration { url = m.Poster });
        }

        /// <summary>
        /// Textualisation d'une instance
        /// </summary>
        /// <returns>Textualisation d'une instance</returns>
        public override string ToString()
        {
            // The ImdbId value appears under the "Sites" label.
            return $"Id : {Id}, Titre du film : {Title}, Year : {Year}, Poster : {Poster}, Sites : {ImdbId}, rating: {Rating} ";
        }
    }
}
