/*
 * Reads, adds and removes a user's favorite films. Each method opens its own FavTrackerContext,
 * awaits one query or save, and disposes the context before returning. Methods that take a
 * UserAndJwt first check Valide() and throw UtilisateurNonValide on failure, while the by-film and
 * by-user lookups take a plain id with no such check.
 */
using FavTracker;
using FavTracker.Models;
using Microsoft.EntityFrameworkCore;


public class FavoriteService
{
    public async Task<List<Favorite>> getFavorites(UserAndJwt user)
    {
        if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		FavTrackerContext context = new FavTrackerContext();
		// getUserFavorites receives the User object here, whereas getFavoritesByUser passes a bare
		// id; the list is complete before the context is disposed.
		List<Favorite> ret = await context.getUserFavorites(user.User);
		await context.DisposeAsync();
		return ret;

    }
    /// <summary>
    /// No caller check is made: the film id goes straight to getFilmFavorites.
    /// </summary>
    public async Task<List<Favorite>> getFavoritesByFilm(int filmid)
    {
        FavTrackerContext context = new FavTrackerContext();
		List<Favorite> ret = await context.getFilmFavorites(filmid);
		await context.DisposeAsync();
		return ret;
    }
    public async Task<List<Favorite>> getFavoritesByUser(int userid)
    {
        FavTrackerContext context = new FavTrackerContext();
		List<Favorite> ret = await context.getUserFavorites(userid);
		await context.DisposeAsync();
		return ret;
    }
    public async Task<bool> isFavorite(UserAndJwt user, int filmid)
    {
        if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		FavTrackerContext context = new FavTrackerContext();
        bool ret = await context.isFavorite(user.User, filmid);
        await context.DisposeAsync();
        return ret;
    }
    public async Task<Favorite> addFavorite(UserAndJwt user, int filmId)
    {
        if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		if (user.User == null)
		{
			throw new UserNotFilled();
		}
		FavTrackerContext context = new FavTrackerContext();
		// SingleAsync throws when no film has filmId, so a favorite is never built for an unknown
		// film.
		Film f = await context.films.SingleAsync(f => f.Id == filmId);
		Favorite fav = new Favorite()
		{
			UserId = user.User.Id,
			FilmId = f.Id
		};
		context.Add(fav);
		await context.SaveChangesAsync();
		await context.DisposeAsync();
		return fav;
    }
    public async Task<Favorite> removeFavorite(UserAndJwt user, int filmid) 
	{
        // The context is created before the user check, so it exists even when the call throws;
        // await using disposes it on every exit path.
        await using FavTrackerContext context = new FavTrackerContext();
        if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		// A null row from getRow means this user has no favorite for filmid, which gives
		// FavoriteDoesntExist; the removed entity is still returned to the caller.
		Favorite? fav = await context.getRow(user.User,filmid);
		if (fav == null)
		{
			throw new FavoriteDoesntExist();
		}
		context.Remove(fav);
		await context.SaveChangesAsync();
		await context.DisposeAsync();
		return fav;
			
	}
}
