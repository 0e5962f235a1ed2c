namespace TrackerDeFavorisApi.Models;

/// <summary>
/// La class FilmInfo regroupe les champs Title, Poster, Imdb et Year bruts, non parsés à transmettre à une opération Post.
/// </summary>
public class FilmInfo
{
    public string Title { get; set; }
    public string Poster { get; set; }
    public string Imdb { get; set; }
    public int? Year { get; set; }

    /// <summary>
    /// The argument order is title, imdb, poster, year, so imdb comes before poster, as in Film.
    /// </summary>
    public FilmInfo(string title, string imdb, string poster, int? year) {
        Title = title;
        Poster = poster;
        Imdb = imdb;
        Year = year;
    }
}
