/*
 * These tests drive the site's pages and services against the API and the database that the site
 * fixture starts for the whole "site" collection. Each test registers users whose pseudos no other
 * test uses, because every test shares one database and the API refuses a pseudo that is already
 * taken. Assertions read the database straight through FavTrackerContext, so they check what the
 * site stored and not only what it rendered.
 */
using System.Net;
using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit;
using FavTracker.Components.Pages;
using FavTracker.Models;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace FavTracker.Tests;

/// <summary>The site's own database part: the cookie's sign-in, favourites and user administration.</summary>
[Collection("site")]
public class DatabaseTests(SiteFixture site)
{
    /// <summary>
    /// Opens its own context, counts that user's Favorite rows and blocks on the task with Result.
    /// </summary>
    private static int Favorites(int userId)
    {
        using FavTrackerContext db = new();
        return db.getUserFavorites(userId).Result.Count;
    }

    /// <summary>
    /// The API's title search stores any OMDb film it does not have yet and answers the stored
    /// films whose title contains the text. First takes the earliest of those.
    /// </summary>
    private async Task<Film> Stored(UserAndJwt user, string title)
        => (await site.Client(user.Token).GetFromJsonAsync<List<Film>>("api/GetFilms/" + title))!.First();

    [Fact]
    public async Task Favorites_page_shows_the_favourite_and_its_buttons_take_it_out_put_it_back_and_remove_it()
    {
        UserAndJwt user = await site.User("albert");
        Film film = await Stored(user, "metropolis");
        // The favourite is added through the service before rendering, so the page's first load
        // already shows the film.
        await new FavoriteService().addFavorite(user, film.Id);
        using BunitContext ctx = site.Context(cookie: user);
        IRenderedComponent<Favorites> page = ctx.Render<Favorites>();
        page.WaitForAssertion(() => Assert.Contains("Metropolis", page.Markup));

        // Each click is followed by a database count: 0 after the first, 1 after the second, 0
        // after the third.
        await page.Find("button:contains('Favori')").ClickAsync();
        Assert.Equal(0, Favorites(user.User!.Id));
        await page.Find("button:contains('Favoris')").ClickAsync();
        Assert.Equal(1, Favorites(user.User.Id));
        await page.Find("button:contains('supprimer')").ClickAsync();
        Assert.Equal(0, Favorites(user.User.Id));
        page.WaitForAssertion(() => Assert.DoesNotContain("Metropolis", page.Markup));
    }

    [Fact]
    public async Task Favourites_need_a_valid_user_and_an_existing_row()
    {
        UserAndJwt user = await site.User("berthe");

        // No favourite row exists for this id, so removal throws instead of deleting nothing.
        await Assert.ThrowsAsync<FavoriteDoesntExist>(() => new FavoriteService().removeFavorite(user, 999999));
        // A UserAndJwt built from the user alone has no token. That makes it invalid, as the next
        // line asserts, so getFavorites throws.
        await Assert.ThrowsAsync<UtilisateurNonValide>(() => new FavoriteService().getFavorites(new UserAndJwt(user.User!)));
        Assert.False(new UserAndJwt(user.User!).Valide());
    }

    [Fact]
    public async Task Omdb_title_search_stores_each_film_once_and_leaves_the_stored_films_and_their_illustrations()
    {
        UserAndJwt user = await site.User("ida");
        // The first search stores the matching films, so the second search finds them already in
        // the database.
        await new OmdbService().getOmdbByTitle(user, "voyage");
        using (FavTrackerContext db = new())
        {
            int lune = db.films.Single(f => f.ImdbId == "tt0000417").Id;
            // ExecuteSql sends the interpolated id as a parameter. The illustrations table comes
            // from the API's start-up SQL.
            db.Database.ExecuteSql($"INSERT INTO illustrations (FilmId, url) VALUES ({lune}, 'affiche.jpg')");
        }

        List<Film> again = await new OmdbService().getOmdbByTitle(user, "voyage");

        using FavTrackerContext check = new();
        Assert.Equal(["Le Voyage dans la Lune", "Le Voyage imaginaire"], again.Select(f => f.Title).Order());
        // Two searches for the same title still leave one row for this ImdbId.
        Assert.Equal(1, check.films.Count(f => f.ImdbId == "tt0017533"));
        // The second search leaves the illustration row it found in place.
        Assert.Single(check.illustrations.Where(i => i.url == "affiche.jpg"));
    }

    [Fact]
    public async Task Users_page_shows_a_card_per_user_changes_a_role_and_deletes_a_user()
    {
        UserAndJwt admin = await site.User("camille", admin: true);
        UserAndJwt other = await site.User("damien");
        UserAndJwt gone = await site.User("estelle");
        using BunitContext ctx = site.Context(cookie: admin);
        IRenderedComponent<Users> page = ctx.Render<Users>();
        page.WaitForAssertion(() => Assert.Contains("estelle", page.Markup));
        // Single throws unless exactly one card's text holds the pseudo.
        IElement Card(string pseudo) => page.FindAll(".card").Single(c => c.TextContent.Contains(pseudo));

        // The first button of a card changes the role. The database then holds Admin for that
        // user.
        await Card("damien").QuerySelector("button")!.ClickAsync(new());
        using (FavTrackerContext db = new())
        {
            Assert.Equal(Role.Admin, db.users.Single(u => u.Id == other.User!.Id).Role);
        }
        // The last button of a card deletes that user.
        await Card("estelle").QuerySelectorAll("button").Last().ClickAsync(new());

        page.WaitForAssertion(() => Assert.DoesNotContain("estelle", page.Markup));
        Assert.Equal("admin", Card("damien").QuerySelector(".btn-danger")!.TextContent.Trim());
        Assert.Empty((await new FavTrackerContext().GetByPseudo("estelle")));
    }

    [Fact]
    public async Task Only_an_administrator_manages_users_and_never_deletes_themself()
    {
        UserAndJwt admin = await site.User("fabien", admin: true);
        UserAndJwt user = await site.User("gisele");
        UserService users = new();

        // An ordinary user is refused every administration call, whoever the target is.
        await Assert.ThrowsAsync<InsufficientPermissions>(() => users.UserList(user));
        await Assert.ThrowsAsync<InsufficientPermissions>(() => users.UserChangeRole(user, admin.User!.Id, Role.User));
        await Assert.ThrowsAsync<InsufficientPermissions>(() => users.UserDelete(user, admin.User!));
        await Assert.ThrowsAsync<FiredHimSelf>(() => users.UserDelete(admin, admin.User!));
        // A role cast from a number outside the enum's names is refused.
        await Assert.ThrowsAsync<WrongUserRole>(() => users.UserChangeRole(admin, user.User!.Id, (Role)9));
    }

    [Fact]
    public async Task AuthManagement_signs_in_with_the_cookie_and_a_wrong_password_ends_on_the_error_page()
    {
        await site.User("hector");
        // Redirects are not followed, so each answer's Location header can be checked.
        HttpClient client = site.Site.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        IServiceProvider services = site.Site.Services;
        // The tokens come from the site's own antiforgery service. The cookie half goes in a
        // header and the request half goes in the form, and the form post needs both.
        AntiforgeryTokenSet tokens = services.GetRequiredService<IAntiforgery>().GetAndStoreTokens(new DefaultHttpContext { RequestServices = services });
        client.DefaultRequestHeaders.Add("Cookie", $"{services.GetRequiredService<IOptions<AntiforgeryOptions>>().Value.Cookie.Name}={tokens.CookieToken}");
        Task<HttpResponseMessage> Post(string password) => client.PostAsync("/AuthManagement", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["Pseudo"] = "hector", ["Password"] = password, ["ReturnUrl"] = "/favorites", [tokens.FormFieldName] = tokens.RequestToken!
        }));

        Assert.Equal("/Error", (await Post("mauvais")).Headers.Location!.OriginalString);
        // A failed sign-in sets no cookie, so the protected page still redirects.
        Assert.Equal(HttpStatusCode.Redirect, (await client.GetAsync("/favorites")).StatusCode);
        Assert.Equal("/favorites", (await Post("motdepasse")).Headers.Location!.OriginalString);
        // The client keeps the cookie from the successful post, so the page now answers OK.
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/favorites")).StatusCode);
    }
}
