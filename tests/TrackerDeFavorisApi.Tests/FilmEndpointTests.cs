/*
 * Drives the film endpoints over HTTP as signed-in users and checks what they answer and what they
 * store. Some tests read or seed rows through a separate database context, and one calls
 * OmdbService directly from the host's services without going through HTTP. Each test signs in
 * under its own pseudo, and the tests share one fixture through the "api" collection.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using TrackerDeFavorisApi.Models;
using TrackerDeFavorisApi.Services;

namespace TrackerDeFavorisApi.Tests;

[Collection("api")]
public class FilmEndpointTests(ApiFixture api)
{
    /// <summary>
    /// ValueTuple exposes Item1 and Item2 as fields, not properties, so System.Text.Json fills the
    /// (film, message) tuples only when IncludeFields is on.
    /// </summary>
    private static readonly JsonSerializerOptions Fields = new(JsonSerializerDefaults.Web) { IncludeFields = true };

    /// <summary>
    /// Year is nullable because a film whose year is a range comes back with no year, as the OMDb
    /// lookup test asserts.
    /// </summary>
    private record FilmDto(int Id, string Title, string ImdbId, int? Year, string Plot, string Released, string Rating);

    [Fact]
    public async Task Search_stores_the_omdb_films_with_their_details_and_nothing_twice()
    {
        HttpClient client = api.Client((await api.SignedIn("olivier")).Token);

        // The same term is searched twice, differing only in case, so the count on the last line
        // checks that the second search inserts no duplicate row.
        FilmDto[] first = (await client.GetFromJsonAsync<FilmDto[]>("api/GetFilms/VOYAGE"))!;
        await client.GetFromJsonAsync<FilmDto[]>("api/GetFilms/voyage");
        using BaseContext db = ApiFixture.Database();

        Assert.Equal(["Le Voyage dans la Lune", "Le Voyage imaginaire"], first.Select(f => f.Title).Order());
        FilmDto lune = first.Single(f => f.ImdbId == "tt0000417");
        // Year, release date and rating are compared as one tuple, so a failure shows all three
        // values.
        Assert.Equal((1902, "04 Oct 1902", "100%"), (lune.Year, lune.Released, lune.Rating));
        Assert.NotEmpty(lune.Plot);
        // A film with no rating from OMDb is expected to read "inconnu".
        Assert.Equal("inconnu", first.Single(f => f.ImdbId == "tt0017533").Rating);
        Assert.Equal(1, db.Film.Count(f => f.ImdbId == "tt0017533"));
    }

    [Fact]
    public async Task A_search_that_omdb_does_not_know_answers_the_stored_matches()
    {
        HttpClient client = api.Client((await api.SignedIn("pauline")).Token);
        // The context is disposed before the request, so the seeded row is already saved when the
        // endpoint reads it.
        using (BaseContext db = ApiFixture.Database())
        {
            db.Film.Add(new Film("Film maison", "tt9999999", "N/A", 2020, "", "", "inconnu"));
            db.SaveChanges();
        }

        FilmDto[] found = (await client.GetFromJsonAsync<FilmDto[]>("api/GetFilms/maison"))!;

        Assert.Equal("Film maison", Assert.Single(found).Title);
        // GetFilms with no term is expected to list stored films, including the seeded one.
        Assert.Contains(await client.GetFromJsonAsync<FilmDto[]>("api/GetFilms"), f => f.Title == "Film maison");
    }

    [Fact]
    public async Task Omdb_lookup_by_id_answers_null_for_an_unknown_id_and_no_year_for_a_range()
    {
        OmdbService omdb = api.Factory.Services.GetRequiredService<OmdbService>();

        Film? series = await omdb.GetByImdbId("tt0061287");

        // An unknown id must give null rather than throw.
        Assert.Null(await omdb.GetByImdbId("tt0000000"));
        // The ?. operators turn a null series into a failed assertion instead of a
        // NullReferenceException.
        Assert.Equal(("Le Prisonnier", null), (series?.Title, series?.Year));
    }

    [Fact]
    public async Task Details_answer_the_film_or_a_message_for_an_unknown_id()
    {
        HttpClient client = api.Client((await api.SignedIn("quentin")).Token);
        // Single also asserts that the search finds exactly one film.
        FilmDto nosferatu = (await client.GetFromJsonAsync<FilmDto[]>("api/GetFilms/nosferatu"))!.Single();

        (FilmDto? film, string message) = await client.GetFromJsonAsync<(FilmDto?, string)>($"api/GetFilmDetails/{nosferatu.Id}", Fields);
        (FilmDto? none, string unknown) = await client.GetFromJsonAsync<(FilmDto?, string)>("api/GetFilmDetails/999999", Fields);

        Assert.Equal("Nosferatu", film!.Title);
        Assert.Null(none);
        // An unknown id gives a null film and a non-empty message instead of an error status.
        Assert.NotEmpty(unknown);
    }

    [Fact]
    public async Task Favorites_of_a_user_are_their_films()
    {
        (int id, string token) = await api.SignedIn("romane");
        HttpClient client = api.Client(token);
        FilmDto metropolis = (await client.GetFromJsonAsync<FilmDto[]>("api/GetFilms/metropolis"))!.Single();
        using (BaseContext db = ApiFixture.Database())
        {
            // The favorite is written straight to the database, pairing the id from SignedIn with
            // the id from the search.
            db.Favorite.Add(new Favorite(id, metropolis.Id));
            db.SaveChanges();
        }

        Assert.Equal("Metropolis", Assert.Single((await client.GetFromJsonAsync<FilmDto[]>($"api/GetFavoritesForAUser/{id}"))!).Title);
    }

    [Fact]
    public async Task Every_film_route_needs_a_token()
    {
        foreach (string route in new[] { "GetFilms", "GetFilms/voyage", "GetFilmDetails/1", "GetFavoritesForAUser/1" })
        {
            // Client() carries no token, so each route must answer 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await api.Client().GetAsync("api/" + route)).StatusCode);
        }
    }
}
