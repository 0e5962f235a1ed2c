/*
 * Reads films through FavTrackerContext without any user check, using one fresh context per call.
 * getFilm and getFilmInfos use SingleAsync, so an unknown id throws instead of returning null.
 */
using System;
using Microsoft.EntityFrameworkCore;
using FavTracker.Models;

using FavTracker;

public class FilmService
{
    public async Task<Film> getFilm(int id)
	{
		FavTrackerContext context = new FavTrackerContext();
		Film film = await context.films.SingleAsync(f => f.Id == id);
		await context.DisposeAsync();
		return film;
		
	}
    public async Task<List<Film>> getFilms(string Title)
	{
		FavTrackerContext context = new FavTrackerContext();
		List<Film> ret = await context.getFilms(Title);
		await context.DisposeAsync();
		return ret;
	}
	public async Task<List<Film>> getFilms()
	{
		FavTrackerContext context = new FavTrackerContext();
		List<Film> ret = await context.getFilms();
		await context.DisposeAsync();
		return ret;
	}
    /// <summary>
    /// Ids are looked up one query at a time, so the result keeps their order and repeats
    /// duplicates; a single unknown id throws and no list is returned.
    /// </summary>
    public async Task<List<Film>> getFilmInfos(int[] ids)
	{
		FavTrackerContext context = new FavTrackerContext();
		List<Film> films = new List<Film>();
		foreach (int id in ids)
		{
			films.Add(await context.films.SingleAsync(f => f.Id == id));
		}
		await context.DisposeAsync();
		return films;
	}
}
