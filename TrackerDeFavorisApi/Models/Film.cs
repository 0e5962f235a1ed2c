using System.ComponentModel.DataAnnotations.Schema;

namespace TrackerDeFavorisApi.Models;

/// <summary>
/// La class Film regroupe les champs Id, Title, Poster, ImdbId, Year, Plot, Released et Rating nécessaires pour créer un objet Film représentant un film existant.
/// </summary>
public class Film
{
    /// <summary>
    /// Id is the local database key. ImdbId is the external identifier used with OMDB.
    /// </summary>
    public int Id { get; set; }
    public string Title { get; set; }
    public string Poster { get; set; }
    public string ImdbId { get; set; }
    public int? Year { get; set; }
    public string? Plot { get; set; }
    public string ?Released { get; set; }
    /// <summary>
    /// Rating keeps OMDB's text unchanged, or "inconnu" when none was found. It is null for search
    /// results.
    /// </summary>
    public string ?Rating { get; set; }

    /// <summary>
    /// The argument order is title, imdbId, poster, so imdbId comes before poster.
    /// </summary>
    public Film(string title, string imdbId, string poster, int? year, string ?plot, string ?released, string ?rating)
    {
        Title = title;
        Poster = poster;
        ImdbId = imdbId;
        Year = year;
        Plot = plot;
        Released = released;
        Rating = rating;
    }

    public override string ToString()
    {
        return $@"Id : {Id}, Titre du film : {Title}, Year : {Year}, Poster : {Poster}, Sites : {ImdbId}, rating: {Rating} ";
    }
}
