using System.ComponentModel.DataAnnotations.Schema;

namespace TrackerDeFavorisApi.Models;

/// <summary>
/// La class Favorite regroupe les champs Id, UserId et FilmId nécessaires pour garder trace des films favoris d'un utilisateur.
/// </summary>
public class Favorite
{
    /// <summary>
    /// By convention Id is the key and the database generates it. It stays 0 until the row is
    /// saved.
    /// </summary>
    public int Id { get; set; }
    public int UserId { get; set; }
    public int FilmId { get; set; }

    /// <summary>
    /// UserId and FilmId are plain integers with no navigation properties linking them to User or
    /// Film.
    /// </summary>
    public Favorite(int userId, int filmId)
    {
        UserId = userId;
        FilmId = filmId;
    }

    public override string ToString()
    {
        return $"Id : {Id}, User : {UserId}, Film : {FilmId}";
    }
}
