/*
 * These tests render the site's pages with bUnit, and the pages reach the real API through the
 * HttpClient that the fixture registers. A test that needs a session passes a user, whose JSON
 * then answers localStorage.getItem("session"). Redirects are checked through the
 * NavigationManager's Uri, and the session writes are checked through the recorded JS calls.
 */
using Bunit;
using FavTracker.Components.Pages;
using FavTracker.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;
using TrackerDeFavorisApi.Tests;

namespace FavTracker.Tests;

/// <summary>The pages that call the API, through the real API and the site's services.</summary>
[Collection("site")]
public class PageTests(SiteFixture site)
{
    /// <summary>
    /// bUnit's NavigationManager records the last NavigateTo, so this is where a page has sent the
    /// user.
    /// </summary>
    private static string Uri(BunitContext ctx) => ctx.Services.GetRequiredService<NavigationManager>().Uri;

    /// <summary>
    /// Change raises each input's change event before the form is submitted, so the bound values
    /// are set when the handler runs.
    /// </summary>
    private static async Task Fill(IRenderedComponent<IComponent> page, string pseudo, string password)
    {
        page.Find("input[name=pseudo]").Change(pseudo);
        page.Find("input[name=password]").Change(password);
        await page.Find("form").SubmitAsync();
    }

    [Fact]
    public void Home_shows_the_welcome_and_the_logo()
    {
        using BunitContext ctx = site.Context();
        IRenderedComponent<Home> home = ctx.Render<Home>();

        Assert.Contains("Bienvenue sur Fav Tracker", home.Markup);
        Assert.Single(home.FindAll("img[src='Favtracker_LOGO.png']"));
    }

    [Fact]
    public async Task Register_creates_the_user_then_goes_to_login_and_a_taken_pseudo_is_refused()
    {
        using BunitContext ctx = site.Context();
        // A new pseudo registers, and the page then navigates to /login.
        await Fill(ctx.Render<Register>(), "sophie", "motdepasse");
        Assert.EndsWith("/login", Uri(ctx));

        IRenderedComponent<Register> again = ctx.Render<Register>();
        // The same pseudo a second time stays on the page and shows the message.
        await Fill(again, "sophie", "autre-mot");
        Assert.Contains("Nom d'utilisateur déjà utilisé.", again.Markup);
    }

    [Fact]
    public async Task Login_keeps_the_session_and_a_wrong_password_shows_an_error()
    {
        // The user exists in the API, but the context holds no session, so only the form can sign
        // in.
        await site.User("thomas");
        using BunitContext ctx = site.Context();
        IRenderedComponent<Login> page = ctx.Render<Login>();

        await Fill(page, "thomas", "mauvais");
        Assert.Contains("Pseudo ou mot de passe incorrect.", page.Markup);
        await Fill(page, "thomas", "motdepasse");
        // The second argument of setItem is the session's JSON. Its Token holds a JWT, whose
        // base64url header begins with "ey".
        Assert.Contains("\"Token\":\"ey", (string)ctx.JSInterop.VerifyInvoke("localStorage.setItem").Arguments[1]!);
        Assert.EndsWith("/films", Uri(ctx));
    }

    [Fact]
    public async Task Logout_ends_the_session()
    {
        using BunitContext ctx = site.Context(await site.User("ursule"));
        ctx.Render<Logout>();

        // The session is removed from the browser's storage.
        ctx.JSInterop.VerifyInvoke("localStorage.removeItem");
    }

    [Fact]
    public async Task Films_lists_the_stored_films_and_a_search_brings_in_omdb_films()
    {
        using BunitContext ctx = site.Context(await site.User("victor"));
        IRenderedComponent<Films> page = ctx.Render<Films>();
        // The stored films first, so that they can't come in after the search's.
        page.WaitForState(() => page.RenderCount > 1);
        // The selector skips hidden form fields and takes the visible search box.
        page.Find("input:not([type=hidden])").Change("voyage");
        await page.Find("form").SubmitAsync();

        // Each film is linked under films/, so two links mean both titles came back from the
        // search.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("a[href^='films/']").Count));
        Assert.Contains("Le Voyage imaginaire 1926", page.Markup);
        // A fresh render lists only stored films, so the film it shows was saved by the search.
        IRenderedComponent<Films> stored = ctx.Render<Films>();
        stored.WaitForAssertion(() => Assert.Contains("Le Voyage imaginaire", stored.Markup));
    }

    [Fact]
    public void Films_without_a_session_sends_to_login()
    {
        using BunitContext ctx = site.Context();
        ctx.Render<Films>();

        // Without a session the page navigates to login on its first render.
        Assert.EndsWith("/login", Uri(ctx));
    }

    [Fact]
    public async Task Film_details_show_the_film_and_a_message_for_an_unknown_id()
    {
        UserAndJwt user = await site.User("wanda");
        // The call stores the film through the API's search and takes its id. Single asserts that
        // the title matched one film.
        int id = (await site.Client(user.Token).GetFromJsonAsync<List<Film>>("api/GetFilms/nosferatu"))!.Single().Id;
        using BunitContext ctx = site.Context(user);

        IRenderedComponent<FilmDetails> page = ctx.Render<FilmDetails>(p => p.Add(f => f.FilmId, id));
        IRenderedComponent<FilmDetails> unknown = ctx.Render<FilmDetails>(p => p.Add(f => f.FilmId, 999999));

        page.WaitForAssertion(() => Assert.Contains("Count Orlok", page.Markup));
        Assert.Contains("Nosferatu", page.Markup);
        // The API answers a null film and this message for an id with no row, and the page shows
        // the message.
        unknown.WaitForAssertion(() => Assert.Contains("Aucun film ne correspond à cet identifiant.", unknown.Markup));
    }

    [Fact]
    public async Task Import_brings_in_the_films_of_a_title()
    {
        using BunitContext ctx = site.Context(await site.User("xavier", admin: true));
        IRenderedComponent<Import> page = ctx.Render<Import>();
        page.Find("input:not([type=hidden])").Change("metropolis");
        await page.Find("form").SubmitAsync();

        // The imported film is shown with its title and year.
        page.WaitForAssertion(() => Assert.Contains("Metropolis 1927", page.Markup));
    }

    [Fact]
    public async Task Favorites_of_the_user_and_the_user_details_show_their_films()
    {
        UserAndJwt user = await site.User("yvonne");
        Film film = (await site.Client(user.Token).GetFromJsonAsync<List<Film>>("api/GetFilms/lune"))!.Single();
        // The favourite is written through the API's own context, without any of the site's
        // services.
        using (TrackerDeFavorisApi.Models.BaseContext db = ApiFixture.Database())
        {
            db.Favorite.Add(new TrackerDeFavorisApi.Models.Favorite(user.User!.Id, film.Id));
            db.SaveChanges();
        }
        using BunitContext ctx = site.Context(user);
        IRenderedComponent<Favoritesother> mine = ctx.Render<Favoritesother>();
        using BunitContext admin = site.Context(await site.User("zoe", admin: true));
        // An administrator opens the other user's details by id.
        IRenderedComponent<UserDetails> details = admin.Render<UserDetails>(p => p.Add(u => u.UserId, user.User.Id));

        mine.WaitForAssertion(() => Assert.Contains("Le Voyage dans la Lune 1902", mine.Markup));
        details.WaitForAssertion(() => Assert.Contains("Détails de l'utilisateur yvonne", details.Markup));
        Assert.Contains("Le Voyage dans la Lune", details.Markup);
    }
}
