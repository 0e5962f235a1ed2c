using System.Text.Json;
using Blazored.LocalStorage;
using Bunit;
using FavTracker.Models;
using FavTracker.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using TrackerDeFavorisApi.Tests;

namespace FavTracker.Tests;

/// <summary>
/// The API on Kestrel with its new Base.db (ApiFixture), and FavTracker pointed at both by its settings
/// (ApiUrl, DB_PATH, OMDB_URL): its real Program, and bUnit contexts holding the services as Program registers them.
/// </summary>
public class SiteFixture : ApiFixture
{
    public WebApplicationFactory<Program> Site { get; }

    public SiteFixture()
    {
        BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(15);
        Environment.SetEnvironmentVariable("DB_PATH", Path.GetFullPath("Base.db"));
        Environment.SetEnvironmentVariable("ApiUrl", new Uri(Address, "api/").ToString());
        Environment.SetEnvironmentVariable("OMDB_URL", Environment.GetEnvironmentVariable("OmdbUrl"));
        Environment.SetEnvironmentVariable("OMDB_KEY", "test");
        Site = new WebApplicationFactory<Program>().WithWebHostBuilder(b => b.UseSolutionRelativeContentRoot("FavTracker"));
    }

    /// <summary>A user registered and signed in through the API, as the site keeps it.</summary>
    public async Task<UserAndJwt> User(string pseudo, bool admin = false)
    {
        (int id, string token) = await SignedIn(pseudo, admin);
        return new UserAndJwt(new User { Id = id, Pseudo = pseudo, Password = "motdepasse", Role = admin ? Role.Admin : Role.User }, token);
    }

    /// <summary>
    /// The site's services; the session, if any, in the browser's storage as AuthProvider.Login writes it,
    /// and the cookie's user, if any, in the HttpContext as AuthManagement signs it in.
    /// </summary>
    public BunitContext Context(UserAndJwt? session = null, UserAndJwt? cookie = null)
    {
        BunitContext ctx = new();
        ctx.JSInterop.Mode = JSRuntimeMode.Loose;
        if (session != null)
        {
            ctx.JSInterop.Setup<string>("localStorage.getItem", "session").SetResult(JsonSerializer.Serialize(session));
        }
        ctx.Services.AddBlazoredLocalStorage();
        ctx.Services.AddScoped<AuthenticationStateProvider, AuthProvider>();
        ctx.Services.AddScoped<UserState>();
        ctx.Services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(Address, "api/") });
        ctx.Services.AddSingleton<UserService>();
        new HttpContextAccessor().HttpContext = cookie == null ? null
            : new DefaultHttpContext { User = new AuthProvider(null!).GenerateClaimsPrincipal(cookie.User!, cookie.Token!) };
        return ctx;
    }

    public override void Dispose()
    {
        Site.Dispose();
        base.Dispose();
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture> { }
