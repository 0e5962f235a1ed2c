/*
 * Searches OMDb and stores the films it finds. getOmdbByTitle merges the catalogue films matching
 * a title with OMDb search results whose ImdbId is not already in that list, adds the new ones and
 * saves them. importOmdbByimdbId fetches one film by its IMDb id and stores it unless a film with
 * that id exists. Both read the key from OMDB_KEY and require a valid user.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.Net.Http;
using System.Text.Json;
using System.Net.Http.Json;
using FavTracker.Models;

using FavTracker;

public class OmdbService
{
	// L'adresse d'OMDb est un réglage (variable d'environnement OMDB_URL), OMDb lui-même par défaut.
	private static string OmdbUrl => Environment.GetEnvironmentVariable("OMDB_URL") ?? "https://www.omdbapi.com/";
    public async Task<List<Film>> getOmdbByTitle(UserAndJwt user, string title)
    {
        if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		List<Film> films = new List<Film>();
		await using FavTrackerContext context = new FavTrackerContext();
		List<Film> previousFilms = await context.getFilms(title);
		FilmService filmService = new FilmService();
		foreach(Film p in previousFilms)
		{
			// Each stored film is reloaded through FilmService.getFilm, which opens its own
			// context.
			films.Add(await filmService.getFilm(p.Id));
		}
		using var httpClient = new HttpClient(new HttpClientHandler());
		string api = Environment.GetEnvironmentVariable("OMDB_KEY");
		// A null title is sent as an empty search, and an unset OMDB_KEY interpolates as an empty
		// apikey.
		var omdbList = await httpClient.GetFromJsonAsync<OmdbFilmList>($"{OmdbUrl}?s={Uri.EscapeDataString(title ?? "")}&apikey={api}");
		// A null body and a missing Search list both throw, so the catalogue matches are lost
		// whenever OMDb finds nothing.
		if (omdbList == null)
		{
			throw new OmdbMoviesDontExist();
		}
		if (omdbList.Search == null)
		{
			throw new OmdbMoviesDontExist();
		}
		// The list being checked grows as results are added, so an imdbID repeated within the OMDb
		// results is also skipped. Example: two catalogue matches plus five results, one of them
		// sharing an ImdbId, give six films.
		foreach (OmdbFilmResult m in omdbList.Search)
		{
			bool skip = false;
			foreach (Film f in films)
			{
				if (f.ImdbId == m.imdbID)
				{
					skip = true;
				}
			}
			if (!skip)
			{
				films.Add(new Film(m,user.User));
			}
		}
		// Only the films from OMDb, still without an Id, are added; the catalogue's are stored already.
		foreach(Film m in films)
		{
			if (m.Id == 0)
			{
				context.Add(m);
			}
		}
		foreach(Film f in films)
		{
			// Illustrations are cleared by ExecuteDeleteAsync only for the films being added, before
			// SaveChangesAsync stores them; the catalogue's films keep theirs.
			if (f.Id == 0)
			{
				await context.illustrations.Where(i => i.FilmId == f.Id).ExecuteDeleteAsync();
			}
		}
		await context.SaveChangesAsync();
		await context.DisposeAsync();
		return films;
        				
	}
	public async Task importOmdbByimdbId(UserAndJwt user, string imdbId)
	{
		await using FavTrackerContext context = new FavTrackerContext();
		// An existing ImdbId throws FilmAlreadyExist before the user check and before any HTTP
		// call; two rows with the same ImdbId make SingleOrDefaultAsync throw.
		Film f = await context.films.SingleOrDefaultAsync(f => f.ImdbId == imdbId);
		if (f != null)
		{
			throw new FilmAlreadyExist();
		}
		if (!user.Valide())
		{
			throw new UtilisateurNonValide();
		}
		using var httpClient = new HttpClient(new HttpClientHandler());
		string api = Environment.GetEnvironmentVariable("OMDB_KEY");
		var omdbFilm = await httpClient.GetFromJsonAsync<OmdbFilmResult>($"{OmdbUrl}?i={imdbId}&apikey={api}");
		f = new Film(omdbFilm,user.User);
		foreach (Illustration i in f.illustration)
		{
			Console.WriteLine(i.url+"ààà");
		}
		
		context.Entry(f).State = EntityState.Added;
		await context.SaveChangesAsync();
	}
}
