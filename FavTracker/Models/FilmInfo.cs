using FavTracker.Services;
using System.Text.Json;

namespace FavTracker.Models
{
    /// <summary>
    /// Représente la structure d'un film provenant de la base de donnée de l'API
    /// Les propriétés possèdent la même nomenclature que le JSON de l'API
    /// </summary>
    public class FilmInfo
    {
        public string Title { get; set; }

        public string Poster { get; set; }

        /// <summary>
        /// This property is named Imdb, while Film uses ImdbId; the names must follow the API JSON.
        /// </summary>
        public string Imdb { get; set; }

        /// <summary>
        /// Year may be null. Unlike Film, this class holds no Id.
        /// </summary>
        public int? Year { get; set; }

        /// <summary>
        /// Crée une instance Film 
        /// </summary>
        /// <param name="title">Titre du film</param>
        /// <param name="imdb">Id Imdb du film</param>
        /// <param name="poster">Lien vers le poster du film</param>
        /// <param name="year">Année de sorite du film</param>
        public FilmInfo(string title, string imdb, string poster, int? year)
        {
            this.Title = title;
            this.Poster = poster;
            this.Imdb = imdb;
            this.Year = year;
        }

    }
}
