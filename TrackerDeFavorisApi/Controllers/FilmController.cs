using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using TrackerDeFavorisApi.Models;
using TrackerDeFavorisApi.Services;

namespace TrackerDeFavorisApi.Controllers;

/// <summary>
/// Les films et les favoris que FavTracker demande ; chaque action demande un jeton.
/// </summary>
[Authorize]
[Route("api")]
[ApiController]
public class FilmController(BaseContext context, OmdbService omdb) : ControllerBase
{
    [HttpGet("GetFilms")]
    public async Task<List<Film>> GetFilms() => await context.Film.ToListAsync();

    /// <summary>
    /// Cherche le titre chez OMDb, enregistre avec ses détails chaque film pas encore en base (même ImdbId),
    /// puis renvoie les films enregistrés dont le titre contient le texte.
    /// </summary>
    [HttpGet("GetFilms/{title}")]
    public async Task<List<Film>> GetFilms(string title)
    {
        foreach (Film found in await omdb.SearchByTitle(title) ?? [])
        {
            if (!await context.Film.AnyAsync(f => f.ImdbId == found.ImdbId) && await omdb.GetByImdbId(found.ImdbId) is Film detail)
            {
                context.Film.Add(detail);
                await context.SaveChangesAsync();
            }
        }
        return await context.Film.Where(f => f.Title.ToLower().Contains(title.ToLower())).ToListAsync();
    }

    /// <summary>
    /// La paire (film, message) : le film, ou null et un message quand aucun film n'a cet id.
    /// </summary>
    [HttpGet("GetFilmDetails/{id}")]
    public async Task<(Film, string)> GetFilmDetails(int id)
    {
        Film film = await context.Film.FindAsync(id);
        return (film, film == null ? "Aucun film ne correspond à cet identifiant." : "");
    }

    [HttpGet("GetFavoritesForAUser/{id}")]
    public async Task<List<Film>> GetFavoritesForAUser(int id)
        => await context.Film.Where(f => context.Favorite.Any(fav => fav.UserId == id && fav.FilmId == f.Id)).ToListAsync();
}
